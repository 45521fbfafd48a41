/*
 * Steps through the opening cinematic. Each NextScene call first stops a playing clip, then skips
 * a playing scene animation to its end, and otherwise starts the next clip by index. Start
 * collects the clip names from the Animation component, so animations, sceneAnimations and __count
 * share one index. Once every clip has been used, ending fades out and loads the tutorial scene,
 * with __hasEnded guarding that step so it runs once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A temporary script to handle scene transitions for the opening cinematics.
public class OpeningCinematicSceneTraverser : MonoBehaviour {
	[SerializeField] private Animation animation;
	[SerializeField] private List<AnimationJumper> sceneAnimations = new List<AnimationJumper>();
	
	private List<string> animations = new List<string>();
	private int __count = 0;
	private bool __hasEnded = false;

	public void SkipCinematics() {
		Debug.Log("Skipping cinematics...");
		EndCinematics();
	}

	private void EndCinematics() {
		// Repeated skips or taps reach this guard, so the fade and scene load start only once.
		if (__hasEnded) {
			return;
		}
		__hasEnded = true;

		StopCoroutine("HandleSceneTransition");
		Debug.Log("End of cinematics!");
		StartCoroutine(DoNextSceneTransition());
	}
	
	void Start () {
		SoundManager.Instance.Play(BGM.OpeningCinematics, true, true);
		ScreenFader.Instance.FadeIn();
		SceneManager.Instance.EnableAllInput();

		// Iterating the Animation component yields its AnimationStates, and their names fill the
		// list that NextScene indexes with __count.
		foreach (AnimationState state in this.animation) {
			animations.Add(state.name);
		}
	}

	public void NextScene() {
		// With N clips, __count runs from 0 to N. At N, the else branch still reads
		// sceneAnimations[N], so that list needs N+1 entries.
		if (__count < this.animation.GetClipCount()) {
			if (this.animation.isPlaying) {
				this.animation.Stop();				
			} else {
				if (sceneAnimations[__count].IsPlaying()) {
					sceneAnimations[__count].SkipToEnd();				
				} else {
					this.animation.Play(animations[__count]);	
					++__count;
				}
			}
		} else {
			// The previous animation didn't stop yet. Stop the next one to finish the cinematics.
			if (sceneAnimations[__count].IsPlaying()) {
				sceneAnimations[__count].SkipToEnd();
			} else {
				EndCinematics();
			}
		}
	}	
	
	private IEnumerator HandleSceneTransition() {
		while (__count < this.animation.GetClipCount()) {
			if (Input.GetMouseButtonDown(0)) {
				if (this.animation.isPlaying) {
					this.animation.Stop(animations[__count]);				
				} else {
					this.animation.Play(animations[__count]);			
					++__count;
				}
			}
			yield return null;
		}
		while (!Input.GetMouseButton(0)) {
			yield return null;
		}
		EndCinematics();
	}

	private IEnumerator DoNextSceneTransition() {
		ScreenFader.Instance.FadeOut();
		
		// Waits one fade length before loading.
		yield return new WaitForSeconds (1f / ScreenFader.Instance.fadeSpeed);

		SceneManager.Instance.LoadScene("TutorialMonsterSelect");
	}
}
