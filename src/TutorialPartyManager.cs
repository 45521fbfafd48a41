/*
 * Highlights the party screen's team-up, fusion and evolution buttons in that order, then hands
 * control to the map step. CheckTutorial disables all three colliders and starts the highlight for
 * the first step not yet saved, out of 2, 3 and 4. When all three are saved, it asks
 * TutorialMainController to show the map. OnTeamUpClicked saves step 2 and checks again, and
 * TutorialFusionManager.BackButtonPressed calls CheckTutorial after the fusion. The fusion and
 * evolution click handlers only clear the highlight.
 */
using UnityEngine;
using System.Collections;

public class TutorialPartyManager : MonoBehaviour {
	public static TutorialPartyManager Instance;

	public BoxCollider fusionButtonCollider;
	public BoxCollider evolutionButtonCollider;
	public BoxCollider teamUpButtonCollider;

	TutorialMainController tutorialMainController;

	void Awake()
	{
		// Each Awake overwrites Instance, so the latest party screen is the one that gets called
		// back.
		Instance = this;
	}

	void Start ()
	{
		tutorialMainController = (TutorialMainController)MainController.Instance;
		CheckTutorial();
	}

	public void CheckTutorial()
	{
		// All three colliders are turned off first, so only the button that the chosen coroutine
		// enables can be pressed.
		fusionButtonCollider.enabled = false;
		evolutionButtonCollider.enabled = false;
		teamUpButtonCollider.enabled = false;

		if (!LocalSaveManager.Instance.tutorialCompleted.Contains(2)){
			StartCoroutine(ShowTeamUpTutorial());
		}
		else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(3)){
			StartCoroutine(ShowFusionTutorial());
		}
		else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(4)){
			StartCoroutine(ShowEvolutionTutorial());
		}
		else
		{
			tutorialMainController.ShowTutorialMap();
		}
	}

	IEnumerator ShowTeamUpTutorial()
	{
		yield return new WaitForSeconds(1.5f);
		teamUpButtonCollider.enabled = true;
		teamUpButtonCollider.GetComponent<UIPanel>().depth = 9;
		tutorialMainController.blackBg.SetActive(true);
		tutorialMainController.SetArrow(teamUpButtonCollider.transform.position, new Vector3(0f, 300f, 0f), 180f);
		tutorialMainController.EnableArrow();
	}

	IEnumerator ShowFusionTutorial()
	{
		yield return new WaitForSeconds(1.05f);
		fusionButtonCollider.enabled = true;
		fusionButtonCollider.GetComponent<UIPanel>().depth = 9;
		tutorialMainController.blackBg.SetActive(true);
		tutorialMainController.SetArrow(fusionButtonCollider.transform.position, new Vector3(0f, 300f, 0f), 180f);
		tutorialMainController.EnableArrow();
	}

	IEnumerator ShowEvolutionTutorial()
	{
		yield return new WaitForSeconds(1.5f);
		evolutionButtonCollider.enabled = true;
		evolutionButtonCollider.GetComponent<UIPanel>().depth = 9;
		tutorialMainController.blackBg.SetActive(true);
		tutorialMainController.SetArrow(evolutionButtonCollider.transform.position, new Vector3(0f, 300f, 0f), 180f);
		tutorialMainController.EnableArrow();
	}

	public void OnTeamUpClicked()
	{
		teamUpButtonCollider.enabled = false;
		teamUpButtonCollider.GetComponent<UIPanel>().depth = 1;
		tutorialMainController.blackBg.SetActive(false);
		tutorialMainController.DisableArrow();
		// Saving step 2 before CheckTutorial makes the next check move on to the fusion highlight.
		LocalSaveManager.Instance.UpdateTutorialCompletion(2);
		CheckTutorial();
	}

	public void OnFusionClicked()
	{
		fusionButtonCollider.enabled = false;
		// Depth goes back to 1 here, while TutorialMainController's own handlers use 7.
		fusionButtonCollider.GetComponent<UIPanel>().depth = 1;
		tutorialMainController.blackBg.SetActive(false);
		tutorialMainController.arrowTransform.gameObject.SetActive(false);
	}

	public void OnEvolutionClicked()
	{
		evolutionButtonCollider.enabled = false;
		evolutionButtonCollider.GetComponent<UIPanel>().depth = 1;
		tutorialMainController.blackBg.SetActive(false);
		tutorialMainController.arrowTransform.gameObject.SetActive(false);
	}
}
