using UnityEngine;

/// <summary>
/// Raises the selected player's skill button by height and lowers it back to where it started.
/// </summary>
public class PlayerSelectionAnimationHelper : MonoBehaviour {

	[SerializeField]
	private float height = 20f;

	[SerializeField]
	private float duration = 0.2f;

	private Vector3 restPosition;

	void Awake() {
		restPosition = transform.localPosition;
	}

	public void GoUp() {
		TweenPosition.Begin(gameObject, duration, restPosition + new Vector3(0, height, 0));
	}

	public void GoDown() {
		TweenPosition.Begin(gameObject, duration, restPosition);
	}
}
