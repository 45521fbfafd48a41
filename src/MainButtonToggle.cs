/*
 * Acts as a tab button. Enabling it plays the "mainPanelTab" animation forward and, unless
 * nextIsVisualOnly is set, loads sceneToLoad once the animation length has passed; disabling plays
 * the animation backward. The flag lasts for one use: it is cleared the first time an enable skips
 * the load.
 */
using UnityEngine;
using System.Collections;

public class MainButtonToggle : MonoBehaviour {
	
	protected WaitForSeconds wfs;
	public bool nextIsVisualOnly = false;

	public string sceneToLoad = "Battle";
	
	protected virtual void Awake()
	{
		// The wait is taken from the clip length, so the scene load comes after the tab animation
		// has played.
		wfs = new WaitForSeconds(animation["mainPanelTab"].length);
	}
	
	protected virtual void OnEnable()
	{
		if (animation != null)
		{
			animation["mainPanelTab"].speed	= 1f;	
			animation.Play();
		}
		if (nextIsVisualOnly)
		{
			// Clearing the flag makes only this one enable skip the scene load.
			nextIsVisualOnly = false;
		}
		else
		{
			StartCoroutine(GoToScene());
		}
	}
	
	protected virtual void OnDisable()
	{
		if (animation != null)
		{
			// Playing backwards from the end reverses the tab animation when it is deselected.
			animation["mainPanelTab"].speed = -1f;
			animation["mainPanelTab"].time = animation["mainPanelTab"].length;
			animation.Play();
		}
	}
	
	protected virtual IEnumerator GoToScene()
	{
		SceneManager.Instance.DisableAllInput();
		SceneManager.Instance.HideOverlayWithTransition();
		
		yield return wfs;
		
		SceneManager.Instance.LoadScene(sceneToLoad);		
		SceneManager.Instance.EnableAllInput();
	}
}
