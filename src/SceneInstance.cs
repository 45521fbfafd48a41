using UnityEngine;

/// <summary>
/// Marks the root of an overlay scene; SceneManager removes these roots when the overlay hides.
/// </summary>
public class SceneInstance : MonoBehaviour {

	public void HideOverlay() {
		SceneManager.Instance.HideOverlayWithTransition();
	}
}
