/*
 * Plays the boss-entrance sound through the shared SoundManager when PlayRumbleSFX is called.
 */
using UnityEngine;

public class BossEntranceCallBack : MonoBehaviour {
	public void PlayRumbleSFX () 
	{
		SoundManager.Instance.Play (SFX.BossEnter);
	}
}
