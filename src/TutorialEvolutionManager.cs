/*
 * Tutorial version of EvolutionManager that guides the player through one evolution with dialogs
 * and a pointing arrow. Start shows a two-line dialog and then an arrow to drop the monster;
 * CanUseMonsterForEvolution accepts only monsterToEvolveBoxId, which leads to the items dialog and
 * an arrow at the evolve button. After EvolutionEnded, a closing dialog points the arrow at the
 * back button, and pressing it hands control to TutorialPartyManager. TransitionIn uses
 * hasFinishedEvolution and currentBoxId to decide which step to resume.
 */
using UnityEngine;
using System.Collections;

public class TutorialEvolutionManager : EvolutionManager 
{
	public TutorialDialogHelper dialogHelper;
    public GameObject arrowDropMonsterIntoSlot;
	public int monsterToEvolveBoxId;
	public BoxCollider backButtonCollider;

	//indirect reference to MainController
	private TutorialMainController tutorialMainController;
	private bool hasFinishedEvolution = false;

	protected override void Start()
    {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Evolution));
		
		// The cast throws if MainController.Instance is not a TutorialMainController.
		tutorialMainController = (TutorialMainController)MainController.Instance;

		dialogHelper.gameObject.SetActive(true);

		UIMonsterSelector.Instance.ShowSelector("Tutorial Evolution Overlay");
		
		dialogHelper.ShowTutorialDialog(2, ShowDropMonsterIntoSlot);
		
		// The back button stays off until ShowBackButton turns it on after the evolution.
		backButtonCollider.enabled = false;

		tutorialMainController.HideTopUiPart();
        currentGoldLabel.text = DBManager.Instance.GetPlayerGold().ToString();
		SetConfirmButton(false);
		
		HideResultContainer();

        AddListeners();
	}
	
	public override void TransitionIn()
    {
		UIMonsterSelector.Instance.ShowSelector("Evolution Overlay");

		MainController.Instance.HideTopUiPart();
		MainController.Instance.ShowBottomUiPart();
        mainTransitionHandler.TransitionIn();
		
		// With no monster slotted and evolution unfinished, the drop arrow shows; with one
		// slotted, the evolve arrow shows; once finished, either branch shows the back button.
		// Each waits 0.5 seconds first.
		if(currentBoxId == Constants.defaultId)
		{
			if(hasFinishedEvolution)
			{
	        	StartCoroutine(DelayedShowBack());

			}
			else
			{
				StartCoroutine(DelayedShowDropMonsterIntoSlot());
			}
		}
		else
		{
			if(hasFinishedEvolution)
			{
				StartCoroutine(DelayedShowBack());
			}
			else
			{
				StartCoroutine(DelayedShowEvolveConfirm());
			}
		}
    }

    public override void TransitionOut()
	{
        // Arrows are hidden before the base transition so they do not stay active over other
        // screens.
        arrowDropMonsterIntoSlot.SetActive(false);
		tutorialMainController.DisableArrow();
        base.TransitionOut();
    }

    public override void Clear()
    { 
        //do nothing
    }
	
	private IEnumerator DelayedShowDropMonsterIntoSlot() 
	{
		yield return new WaitForSeconds(0.5f);
		ShowDropMonsterIntoSlot();
	}
	
	private IEnumerator DelayedShowEvolveConfirm() 
	{
		yield return new WaitForSeconds(0.5f);
		ShowEvolveConfirm();
	}
	
	private IEnumerator DelayedShowBack() 
	{
		yield return new WaitForSeconds(0.5f);
		ShowBackButton();
	}
	
	private void ShowDropMonsterIntoSlot()
	{
		dialogHelper.gameObject.SetActive(false);
		arrowDropMonsterIntoSlot.SetActive(true);
	}
	
	public void MonsterSlottedCallback()
	{
		//disable Drop into Evolution Here Hint
        arrowDropMonsterIntoSlot.SetActive(false);

        ShowEvoItemsNeeded();
	}
	
	private void ShowEvoItemsNeeded()
	{
		// The arrow goes to the evolve button with an offset of (320, 210, 0) and an angle of 0.
		tutorialMainController.SetArrow(evolveButton.transform.position, new Vector3(320f, 210f, 0f), 0f);
		tutorialMainController.EnableArrow();

		dialogHelper.gameObject.SetActive(true);
		
		dialogHelper.ShowTutorialDialog(2, ShowEvolveConfirm);
	}
	
	private void ShowEvolveConfirm()
	{
		dialogHelper.gameObject.SetActive(false);
		tutorialMainController.arrowTransform.eulerAngles = new Vector3(0f, 0f, 90f);
		tutorialMainController.arrowTransform.position =  evolveButton.transform.position;
		// Turned 90 degrees about z and moved 480 units along local x from the evolve button.
		tutorialMainController.arrowTransform.AddLocalPositionX(480f);
		tutorialMainController.EnableArrow();
	}
	
	public void EvolveButtonPressed()
	{
		tutorialMainController.DisableArrow();
	}
	
	private IEnumerator ConfirmEvolved()
	{
		yield return new WaitForSeconds(1.0f);

		dialogHelper.gameObject.SetActive(true);
		
		dialogHelper.ShowTutorialDialog(2, ShowBackButton);
	}
	
	private void ShowAfterEvolutionDialog()
	{
		dialogHelper.gameObject.SetActive(true);
		
		dialogHelper.ShowTutorialDialog(2, ShowBackButton);
	}
	
	protected override void EvolveMonsterSuccess(string data)
	{
        // Records tutorial completion with the value 4 before the base success handling runs.
        LocalSaveManager.Instance.UpdateTutorialCompletion(4);
        base.EvolveMonsterSuccess(data);
	}
	
	private void ShowBackButton()
	{
		dialogHelper.gameObject.SetActive(false);
		backButtonCollider.enabled = true;
		tutorialMainController.SetArrow(backButtonCollider.transform.position, new Vector3(0f, -230f));
		tutorialMainController.EnableArrow();
		backButtonCollider.enabled = true;
	}
	
	public void BackButtonPressed()
	{
		tutorialMainController.arrowTransform.gameObject.SetActive(false);
		TutorialPartyManager.Instance.CheckTutorial();
	}
	
	public override bool CanUseMonsterForEvolution(int boxId)
    {
        // The dropped box id goes through GetUpdatedBoxId before it is compared with the expected
        // monster.
        if (monsterToEvolveBoxId != DBManager.Instance.GetUpdatedBoxId(boxId))
        {
            return false;
        }

		// Cleared so the match cannot pass a second time.
		monsterToEvolveBoxId = Constants.defaultId;
		MonsterSlottedCallback();

        evoData = DBManager.Instance.GetMonsterEvolutionData(boxId);
        // The expected id is already cleared at this point, so a null result also blocks any later
        // match.
        if (evoData == null)
        {
            return false;
        }
        // The level is raised to its maximum before the UI is set up.
        evoData.baseData.level = evoData.baseData.maxLevel;

        currentBoxId = boxId;
        StartCoroutine(SetupUiShowAndUpdate());
        return true;
    }
    
    protected override void SetupUi()
    {
        base.SetupUi();
        if (evoData != null)
        {
            // Start turned the confirm button off; it comes back on once evolution data is loaded.
            SetConfirmButton(true);
        }
    }

	public override void EvolutionEnded()
	{
		hasFinishedEvolution = true;

		base.EvolutionEnded();
		
		// base.Clear is called directly because this class's own Clear override does nothing.
		base.Clear();
		
		clearAll();
		
		ShowAfterEvolutionDialog();
	}
}
