/*
 * Plays a flame particle effect along a wall edge. Grow stops any running growth, hides and clears
 * all five effects, picks the one for the element, then moves and stretches it from the start
 * point toward the end point over the given duration. Deactivate stops the growth and hides
 * everything.
 */
using UnityEngine;
using System.Collections;

public class WallFlameEffectHelper : MonoBehaviour {
	[SerializeField]
	private ParticleSystem effectFire, 
						   effectWater, 
						   effectPlant, 
						   effectLight,
						   effectDarkness;

	private ParticleSystem activeEffect;

	[SerializeField]
	private bool isVertical = true;

	private void Start() {
		HideAll();
	}

	private void HideAll() {
		// Clear removes live particles so that a reused effect shows no leftovers from its last
		// run.
		effectFire.gameObject.SetActive(false);		effectFire.Clear();
		effectWater.gameObject.SetActive(false);	effectWater.Clear();
		effectPlant.gameObject.SetActive(false);	effectPlant.Clear();
		effectLight.gameObject.SetActive(false);	effectLight.Clear(); 
		effectDarkness.gameObject.SetActive(false);	effectDarkness.Clear();
	}

	private IEnumerator DoGrowth(Vector3 initPoint, Vector3 endPoint, float duration) {
		float endTime = Time.time + duration;
		// The velocity covers the full edge in duration seconds.
		Vector3 velocity = (endPoint - initPoint).normalized * ((endPoint - initPoint).magnitude / duration);

		float dist = 0.0f;

		float startTime = Time.time;
		activeEffect.gameObject.transform.position = initPoint + new Vector3(0, 0, -1);
		activeEffect.gameObject.SetActive(true);
		while (Time.time < endTime) {
			// The half factor keeps the effect centered between the start and the growth front,
			// and scaling by twice that distance makes it span the covered part. Example: a 10
			// unit edge over 2 seconds gives a velocity of 5; after 1 second the center is 2.5
			// along and the scale is 5.
			Vector3 moveVec = velocity * (Time.time - startTime) * 0.5f;

			activeEffect.gameObject.transform.position = initPoint + moveVec + new Vector3(0, 0, -1);

			dist = (moveVec).magnitude;
			if (isVertical) {
				activeEffect.transform.localScale = new Vector3(0, dist * 2, 0);
			} else {
				activeEffect.transform.localScale = new Vector3(dist * 2, 0, 0);
			}

			yield return null;
		}
	}

	public void Grow(Elements element, Vector3 startPt, Vector3 endPt, float duration) {
		StopAllCoroutines();
		HideAll();
		AssignWallOfElement(element);
		StartCoroutine(DoGrowth(startPt, endPt, duration));
	}

	public void Deactivate() {
		StopAllCoroutines();
		HideAll();
	}

	private void AssignWallOfElement(Elements element) {
		ParticleSystem elementEffect = null;
		switch (element) {
		case Elements.Normal:
		// Normal uses the fire effect; any element not listed leaves activeEffect null.
		case Elements.Fire:
			elementEffect = effectFire;
			break;
		case Elements.Water:
			elementEffect = effectWater;
			break;
		case Elements.Plant:
			elementEffect = effectPlant;
			break;
		case Elements.Light:
			elementEffect = effectLight;
			break;
		case Elements.Darkness:
			elementEffect = effectDarkness;
			break;
		}

		activeEffect = elementEffect;
	}
}
