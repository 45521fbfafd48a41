/*
 * Loads the scene named overlaySceneName plus "Overlay", so "Shop" becomes "ShopOverlay", with
 * input blocked for 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadOverlayScene : MonoBehaviour {
	public string overlaySceneName = string.Empty;
	private float waitTime = 0.3f;

	/// <summary>
	/// Created once in Awake, so every load reuses one wait object.
	/// </summary>
	private WaitForSeconds wfs;

	void Awake () {
		wfs = new WaitForSeconds(waitTime);
	}

	public void LoadOverlay () {
		StartCoroutine (ActualLoad ());
	}

	IEnumerator ActualLoad () {
		SceneManager.Instance.DisableAllInput ();
		SceneManager.Instance.LoadOverlay(overlaySceneName + "Overlay", waitTime);
		yield return wfs;
		SceneManager.Instance.EnableAllInput ();
	}

}
