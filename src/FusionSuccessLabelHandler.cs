using UnityEngine;
using System.Collections;

/// <summary>
/// The success label shown over the fusion result: one object per FusionSuccessType.
/// </summary>
public class FusionSuccessLabelHandler : MonoBehaviour {

	[SerializeField]
	private GameObject labelNormal;

	[SerializeField]
	private GameObject labelBig;

	[SerializeField]
	private GameObject labelSuper;

	/// <summary>
	/// Every label is hidden at once; the one for the type shows after delay seconds.
	/// </summary>
	public void Show(FusionSuccessType type, float delay) {
		GameObject target;

		switch (type) {
			case FusionSuccessType.Normal:
				target = labelNormal;
				break;
			case FusionSuccessType.Big:
				target = labelBig;
				break;
			case FusionSuccessType.Super:
				target = labelSuper;
				break;
			default:
				Debug.Log("[FusionSuccessLabelHandler] Unknown success type " + type);
				return;
		}

		Hide();
		StartCoroutine(delayedShow(target, delay));
	}

	public void Hide() {
		labelNormal.SetActive(false);
		labelBig.SetActive(false);
		labelSuper.SetActive(false);
	}

	private void OnDisable() {
		Hide();
	}

	private IEnumerator delayedShow(GameObject target, float delay) {
		yield return new WaitForSeconds(delay);

		target.SetActive(true);
	}
}
