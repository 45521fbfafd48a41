/*
 * Restores the top UI and hides the monster selector at once, then closes the overlay half a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class HideOverlayScene : MonoBehaviour {
	float delayTime = 0.5f;

	IEnumerator DelayHideOverlay () {
		yield return new WaitForSeconds (delayTime);

		SceneManager.Instance.HideOverlay ();
	}

	public void HideOverlay ()
	{
		MainController.Instance.ShowTopUiPart ();
		UIMonsterSelector.Instance.HideSelector ();

		StartCoroutine (DelayHideOverlay ());
	}
}
