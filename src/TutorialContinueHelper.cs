/*
 * Asks whether to continue the tutorial: after a fade-in and a two-line dialog it shows a yes/no
 * choice. Yes marks a full tutorial and fades to TutorialMain; No marks a short one, shows one
 * more dialog line and fades to Main.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialContinueHelper : MonoBehaviour 
{
	public TutorialDialogHelper dialogHelper;
	public GameObject tutorialContinueSelection;
	
	private bool hasEnded;

	private void Start()
	{
		ScreenFader.Instance.FadeIn();
		
		SoundManager.Instance.Play(BGM.Main, true, true);

        QueuePreContinueChoiceDialog();
	}

    public void QueuePreContinueChoiceDialog()
	{
        dialogHelper.ShowTutorialDialog(2, ShowTutorialContinueSelection);
		dialogHelper.gameObject.SetActive(true);
	}

    private void ShowTutorialContinueSelection()
	{
		tutorialContinueSelection.SetActive(true);
	}

    public void QueueDenyContinueDialog()
	{
        dialogHelper.ShowTutorialDialog(1, ShowTutorialContinueSelection);
	}
	
	private IEnumerator QueueGoToMain()
	{
		// Both scene coroutines share hasEnded, so only the first scene change requested ever
		// runs.
		if(hasEnded)	
			yield break;
		hasEnded = true;
		
		ScreenFader.Instance.FadeOut();

		yield return new WaitForSeconds(1.0f/ ScreenFader.Instance.fadeSpeed);

		SceneManager.Instance.LoadScene("Main");
	}
	
	
	private IEnumerator QueueGoToTutorialMain()
	{
		if(hasEnded)	
			yield break;
		hasEnded = true;
		
		ScreenFader.Instance.FadeOut();
		
		yield return new WaitForSeconds(1.0f/ ScreenFader.Instance.fadeSpeed);
		
		SceneManager.Instance.LoadScene("TutorialMain");
	}

    private void GoToMain()
    {
		StartCoroutine(QueueGoToMain());
    }

	public void NoSelected()
	{
		LocalSaveManager.Instance.isFullTutorial = false;
		
		tutorialContinueSelection.SetActive(false);
        // This overload reuses the helper's leftover count, which is zero once the earlier dialog
        // has finished, so the next click calls GoToMain.
        dialogHelper.ShowTutorialDialog(GoToMain);
	}
	
	public void YesSelected()
	{
		// The TutorialManager scene is loaded additively only when no TutorialManager instance
		// exists yet.
		if(TutorialManager.Instance == null)
		{
			Application.LoadLevelAdditive("TutorialManager");
		}
		
		LocalSaveManager.Instance.isFullTutorial = true;
		

		
		StartCoroutine(QueueGoToTutorialMain());
		
		
	}
}
