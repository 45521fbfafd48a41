using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Persistent scene loader. Full scenes are loaded behind a screen fade, overlay scenes are added on
/// top of the current one and removed again through the SceneInstance on their root.
/// </summary>
public class SceneManager : MonoBehaviour {

	public static SceneManager Instance;

	public event Action overlayStarted;
	public event Action overlayHidden;

	/// <summary>
	/// Name of the last overlay loaded. It is kept after the overlay hides, so overlayHidden
	/// listeners can still tell which overlay closed.
	/// </summary>
	public string activeOverlay = string.Empty;

	private float overlayTransitionTime = 0.5f;

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	#region Scenes
	public void LoadScene(string sceneName, float delay = 0) {
		StartCoroutine(DoLoadScene(sceneName, delay));
	}

	private IEnumerator DoLoadScene(string sceneName, float delay) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		// A caller that faded out already only waits one more fade here.
		ScreenFader.Instance.FadeOut();
		yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed);

		Debug.Log("[SceneManager] Loading scene " + sceneName);
		Application.LoadLevel(sceneName);

		ScreenFader.Instance.FadeIn();
	}
	#endregion

	#region Overlays
	public void LoadOverlay(string sceneName, float delay) {
		StartCoroutine(DoLoadOverlay(sceneName, delay));
	}

	private IEnumerator DoLoadOverlay(string sceneName, float delay) {
		// Only one overlay is shown at a time.
		if (GetOverlayRoots().Length > 0) {
			HideOverlay();
		}

		activeOverlay = sceneName;

		Debug.Log("[SceneManager] Loading overlay " + sceneName);
		Application.LoadLevelAdditive(sceneName);

		yield return new WaitForSeconds(delay);

		if (overlayStarted != null) {
			overlayStarted();
		}
	}

	/// <summary>
	/// Removes the overlay scene at once: every root marked by a SceneInstance is destroyed.
	/// </summary>
	public void HideOverlay() {
		SceneInstance[] roots = GetOverlayRoots();

		if (roots.Length == 0) {
			return;
		}

		for (int i = 0; i < roots.Length; i++) {
			Destroy(roots[i].gameObject);
		}

		Debug.Log("[SceneManager] Overlay hidden " + activeOverlay);

		if (overlayHidden != null) {
			overlayHidden();
		}
	}

	/// <summary>
	/// The overlay's windows transition out first, then the overlay is removed. Does nothing when
	/// no overlay is shown.
	/// </summary>
	public void HideOverlayWithTransition() {
		SceneInstance[] roots = GetOverlayRoots();

		if (roots.Length == 0) {
			return;
		}

		for (int i = 0; i < roots.Length; i++) {
			WindowTransitionHandler[] windows = roots[i].GetComponentsInChildren<WindowTransitionHandler>();

			for (int j = 0; j < windows.Length; j++) {
				windows[j].TransitionOut();
			}
		}

		StartCoroutine(DelayedHideOverlay());
	}

	private IEnumerator DelayedHideOverlay() {
		yield return new WaitForSeconds(overlayTransitionTime);

		HideOverlay();
	}

	private SceneInstance[] GetOverlayRoots() {
		UnityEngine.Object[] found = FindObjectsOfType(typeof(SceneInstance));
		SceneInstance[] roots = new SceneInstance[found.Length];

		for (int i = 0; i < found.Length; i++) {
			roots[i] = found[i] as SceneInstance;
		}

		return roots;
	}
	#endregion

	#region Input
	/// <summary>
	/// Turns NGUI's event cameras off, so no click or press reaches a widget until EnableAllInput.
	/// </summary>
	public void DisableAllInput() {
		SetInputEnabled(false);
	}

	public void EnableAllInput() {
		SetInputEnabled(true);
	}

	private void SetInputEnabled(bool isEnabled) {
		UnityEngine.Object[] cameras = FindObjectsOfType(typeof(UICamera));

		for (int i = 0; i < cameras.Length; i++) {
			(cameras[i] as UICamera).enabled = isEnabled;
		}
	}
	#endregion
}
