/*
 * Keeps four on/off toggles in step with SoundManager's mute state. Each public handler changes
 * the mute setting and then calls Invalidate. Invalidate copies the muted flags into the off
 * toggles and their negations into the on toggles, so each pair shows opposite values.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour {
	public UIToggle bgmOnToggle;
	public UIToggle bgmOffToggle;
	public UIToggle sfxOnToggle;
	public UIToggle sfxOffToggle;

	void Start() {
		Invalidate();
	}

	private void Invalidate() {
		bgmOffToggle.value = SoundManager.Instance.IsMutedBGM;
		sfxOffToggle.value = SoundManager.Instance.IsMutedSFX;
		bgmOnToggle.value = !bgmOffToggle.value;
		sfxOnToggle.value = !sfxOffToggle.value;
	}

	public void MuteBGM() {
		SoundManager.Instance.MuteBGM();
		Invalidate();
	}

	public void UnMuteBGM() {
		SoundManager.Instance.UnMuteBGM();
		Invalidate();
	}

	public void MuteSFX() {
		SoundManager.Instance.MuteSFX();
		Invalidate();
	}

	public void UnMuteSFX() {
		SoundManager.Instance.UnMuteSFX();
		Invalidate();
	}
}
