/*
 * Trigger sphere that slows player pawns as they enter and as they leave it, unless they are
 * anti-gravity, and dissipates its particle effect when disabled. SetProperties must run first,
 * because it sizes the collider and fetches that effect.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SlowFieldAffector : MonoBehaviour {
	private EnemyPawn owner;
	[SerializeField]
	private SphereCollider collider;
	
	private SlowFieldParticleHelper particleEffect;
	
	public void SetOwner(EnemyPawn owner) {
		this.owner = owner;
	}

	public void SetProperties(float size) {
		// Within each band the radius shrinks as size grows: size 1 gives 2.0, size 1.5 gives
		// about 2.33 and size 2 gives 2.25.
		float inverseSize = 1.0f / size;

		if (size <= 1f)
			collider.radius = 2.0f * inverseSize;
		else if (size <= 1.5f)
			collider.radius = 3.5f * inverseSize;
		else
			collider.radius = 4.5f * inverseSize;

		particleEffect = ItemPoolManager.Instance.UseGravityFieldEffect(transform.position, size);
	}
	
	private void OnTriggerEnter(Collider c) {
		PlayerPawn pawn = c.GetComponent<PlayerPawn>();
		if (pawn == null)
			return;
		
		if (pawn.IsAntiGravity)
			return;

		pawn.SlowPawn(0.3f);	
		SoundManager.Instance.Play(SFX.SlowField);
	}
	
	private void OnTriggerExit(Collider c) {
		PlayerPawn pawn = c.GetComponent<PlayerPawn>();
		if (pawn == null)
			return;
		
		if (pawn.IsAntiGravity)
			return;

		pawn.SlowPawn(0.3f);
	}

	private void OnDisable() {
		particleEffect.Dissipate();
	}
}
