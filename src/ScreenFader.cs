using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent full-screen cover. fadeSpeed is in fades per second: one fade takes 1 / fadeSpeed
/// seconds, e.g. 0.5 seconds at a fadeSpeed of 2.
/// </summary>
public class ScreenFader : MonoBehaviour {

	public static ScreenFader Instance;

	public float fadeSpeed = 2f;

	[SerializeField]
	private UISprite fadeCover;

	private float targetAlpha;

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		// The game starts behind the cover; the first scene fades in.
		fadeCover.alpha = 1f;
		targetAlpha = 1f;
	}

	void Update() {
		float step = fadeSpeed * Time.deltaTime;

		if (fadeCover.alpha < targetAlpha) {
			fadeCover.alpha = Mathf.Min(targetAlpha, fadeCover.alpha + step);
		}
		else if (fadeCover.alpha > targetAlpha) {
			fadeCover.alpha = Mathf.Max(targetAlpha, fadeCover.alpha - step);
		}
	}

	/// <summary>
	/// Uncovers the screen.
	/// </summary>
	public void FadeIn() {
		StopCoroutine("DoFadeOutIn");
		targetAlpha = 0f;
	}

	/// <summary>
	/// Covers the screen.
	/// </summary>
	public void FadeOut() {
		StopCoroutine("DoFadeOutIn");
		targetAlpha = 1f;
	}

	public void FadeOutIn() {
		FadeOutIn(0f);
	}

	/// <summary>
	/// Covers the screen, keeps it covered for delay seconds, then uncovers it.
	/// </summary>
	public void FadeOutIn(float delay) {
		StopCoroutine("DoFadeOutIn");
		StartCoroutine("DoFadeOutIn", delay);
	}

	private IEnumerator DoFadeOutIn(float delay) {
		targetAlpha = 1f;
		yield return new WaitForSeconds(1f / fadeSpeed + delay);
		targetAlpha = 0f;
	}
}
