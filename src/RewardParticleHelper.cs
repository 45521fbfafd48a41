/*
 * Singleton that emits one yellow particle into each coin particle system at a given point; at
 * "@1" image quality at most five emissions may be pending at once, and each frees its slot 0.9
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class RewardParticleHelper : MonoBehaviour {
	public static RewardParticleHelper Instance;
	public ParticleSystem[] coinPtSystems;
	private int particleAmount;
	private int maxParticleAmountForLowEnd = 5;

	private void Awake() {
		if (RewardParticleHelper.Instance != null) {
			Destroy(this);
			return;
		}
		
		RewardParticleHelper.Instance = this;
	}

	private IEnumerator ReduceParticleAmount() {
		yield return new WaitForSeconds(0.9f);

		particleAmount--;
	}

	public void EmitParticle(Vector3 pos) {
		if (Constants.ImageQualitySuffix == "@1") {
			if (particleAmount >= maxParticleAmountForLowEnd) {
				return;
			}

			particleAmount++;
			StartCoroutine(ReduceParticleAmount());
		}

		for (int i = 0; i < coinPtSystems.Length; i++) {
			// The position is passed with its y and z components swapped.
			coinPtSystems[i].Emit(new Vector3(pos.x, pos.z, pos.y), Vector3.zero, 1.0f, 1.0f, Color.yellow);
		}
	}
}
