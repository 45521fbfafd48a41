/*
 * Shows and hides a window along with its transition animation. TransitionIn activates the window
 * at once and starts the animation. TransitionOut starts the exit animation and, when
 * disableOnExit is set, deactivates the object after transitionDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class WindowTransitionHandler : MonoBehaviour {
	
	[SerializeField]
	private Gui_startTransition transition;

    [SerializeField]
    private float transitionDelay = 1f;

    [SerializeField]
    private bool disableOnExit = true;

    public void TransitionIn() {
        // Cancels a pending delayed hide, so a window reopened within transitionDelay of closing
        // is not switched off afterwards.
        StopAllCoroutines();
        show(false);
        transition.StartTransition();
    }

    public void TransitionOut() {
        transition.TransitionExit();
        
        if( disableOnExit ) hide(true);
    }

    /// <summary>
    /// Returns a new wait of transitionDelay seconds on each call, letting a caller wait out the
    /// animation.
    /// </summary>
    public WaitForSeconds GetDelay() {
        return new WaitForSeconds(transitionDelay);
    }

    private void show(bool isDelayed) {
        if( isDelayed ) {
            StartCoroutine(delayedShow(transitionDelay));
        }
        else {
            gameObject.SetActive(true);
        }
    }

    private void hide(bool isDelayed) {
        // Returns early for an inactive object, since Unity cannot start a coroutine on one.
        if( !gameObject.activeSelf) return;

        if( isDelayed ) {
            StartCoroutine(delayedHide(transitionDelay));
        }
        else {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator delayedShow(float delay) {
        yield return new WaitForSeconds(delay);
            gameObject.SetActive(true);
        yield break;
    }

    private IEnumerator delayedHide(float delay) {
        yield return new WaitForSeconds(delay);
            gameObject.SetActive(false);
        yield break;
    }

}
