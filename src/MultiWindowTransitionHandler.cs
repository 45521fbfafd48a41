/*
 * Shows or hides a window by running a list of GUI transitions together. TransitionIn activates
 * the object at once and then starts every transition. TransitionOut runs each exit and, when
 * disableOnExit is set, deactivates the object after transitionDelay seconds, so the exit
 * animations play before it vanishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiWindowTransitionHandler : MonoBehaviour {

	[SerializeField]
	private List<Gui_startTransition> transitions;
	[SerializeField]
	private bool disableOnExit = true;
	[SerializeField]
	private float transitionDelay = 1.0f;

	public void TransitionIn(){
		// The object is activated first, so that the transitions run on an active object.
		show(false);
		foreach(Gui_startTransition trans in transitions){
			trans.StartTransition();
		}
	}

	public void TransitionOut(){
		foreach(Gui_startTransition trans in transitions){
			trans.TransitionExit();
		}

		if(disableOnExit){
			hide(true);
		}
	}

	private void show(bool isDelayed){
		if(isDelayed){
			StartCoroutine(delayedShow(transitionDelay));
		}else{
			gameObject.SetActive(true);
		}
	}

	private void hide(bool isDelayed){
		if(isDelayed){
			StartCoroutine(delayedHide(transitionDelay));
		}else{
			gameObject.SetActive(false);
		}
	}

	private IEnumerator delayedShow(float delay){
		yield return new WaitForSeconds(delay);
		gameObject.SetActive(true);
	}

	private IEnumerator delayedHide(float delay){
		yield return new WaitForSeconds(delay);
		gameObject.SetActive(false);
	}
}
