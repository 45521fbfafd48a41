/*
 * Raises the wall by running one clip backward from its end, or lowers it by running the clip
 * forward from its start, with a delayed sound each time.
 */
using UnityEngine;

public class WallAnimation : MonoBehaviour {

	public void WallUp() {
		animation["WallDownAnim"].speed = -1;
		animation["WallDownAnim"].normalizedTime = 1;
		animation.Play();
		SoundManager.Instance.PlayWithDelay(SFX.WallUp,0.35f);
	}

	public void WallDown() {
		animation["WallDownAnim"].speed = 1;
		animation["WallDownAnim"].normalizedTime = 0;
		animation.Play();
		SoundManager.Instance.PlayWithDelay(SFX.WallUp,0.35f);
	
	}
	
}
