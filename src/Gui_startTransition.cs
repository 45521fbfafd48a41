/*
 * Plays a transition clip forward from its start on entry; on exit it either runs the same clip
 * backward from its end or plays a second clip if one is named.
 */
using UnityEngine;

public class Gui_startTransition : MonoBehaviour {
	
	public string clipName1;
	public string clipName2;
	
	public void StartTransition() {
		if(animation[clipName1]) {
			animation[clipName1].normalizedTime = 0;
			if(animation[clipName1].speed < 0)
				animation[clipName1].speed *= -1;
			animation.Play(clipName1);
		} else
			animation.Play();			
	}

	public void TransitionExit() {
		if(clipName2.Length == 0) {
			animation[clipName1].normalizedTime = 1;
			if(animation[clipName1].speed > 0)
				animation[clipName1].speed *= -1;
			animation.Play(clipName1);
		} else
			animation.Play(clipName2);
	}

	public void CompleteCallback() {

	}
	

}
