using UnityEngine;

/// <summary>
/// Lets a cinematic skip the animation playing on this object: the skip jumps to its last frame.
/// </summary>
public class AnimationJumper : MonoBehaviour {

	public bool IsPlaying() {
		return animation != null && animation.isPlaying;
	}

	public void SkipToEnd() {
		foreach (AnimationState state in animation) {
			// The last frame is shown on the next update, which also ends the clip.
			state.normalizedTime = 1f;
		}
	}
}
