/*
 * Plays the open-chest sound through the shared sound manager on each call.
 */
using UnityEngine;

public class RewardSFXPlayer : MonoBehaviour {
	public void PlayOpenChestSound() {
        SoundManager.Instance.Play(SFX.OpenChest); 
	}
}
