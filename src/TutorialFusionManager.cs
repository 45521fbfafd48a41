/*
 * Runs the fusion step of the tutorial as a FusionManager subclass that lets the player through
 * one fixed sequence. On Start it shows dialog 2 and then an arrow to the base slot.
 * TutorialBaseAdded and TutorialMaterialAdded move on, through dialogs, to an arrow at the
 * material slot and then to the shared controller arrow at the confirm button. A successful fuse
 * saves step 3, and FusionEnded shows dialog 4, whose close enables the back button. Three
 * progress flags stop repeat placements and let TransitionIn bring back the right arrow after the
 * screen returns.
 */
using UnityEngine;
using System.Collections;

public class TutorialFusionManager : FusionManager
{
	public int tutorialBaseBoxId;
	public int tutorialMaterialBoxId = 3;
	public TutorialDialogHelper dialogHelper;
	public GameObject arrowToBase;
	public GameObject arrowToMaterial;

	TutorialMainController tutorialMainController;

	public BoxCollider backButtonCollider;

	/// <summary>
	/// Set in order by TutorialBaseAdded, TutorialMaterialAdded and FusionEnded. TransitionIn reads
	/// all three to choose an arrow, and the SetMonsterAs overrides read the first two to refuse a
	/// second placement.
	/// </summary>
	bool hasPlacedBaseUnit;
	bool hasPlacedMaterialUnit;
	bool hasFinishedFusion;

	protected override void Start()
	{
		GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Fusion));
		UIMonsterSelector.Instance.ShowSelector("Tutorial Fusion Overlay");
		dialogHelper.gameObject.SetActive(true);
		// Dialog 2 ends by calling ShowArrowToBase, which hides the dialog and shows the base
		// arrow.
		dialogHelper.ShowTutorialDialog(2, ShowArrowToBase);

		tutorialMainController = (TutorialMainController)MainController.Instance;
		InitFields();

		// The back button stays unusable until ShowBackButton, so the player cannot leave the
		// screen before the fusion has ended.
		backButtonCollider.enabled = false;
		tutorialMainController.HideTopUiPart();
		SetConfirmButton(false);
		AddListeners();

	}

	/// <summary>
	/// These four coroutines are started only from TransitionIn. The 0.5 s wait lets the screen
	/// come back before an arrow reappears.
	/// </summary>
	IEnumerator DelayedShowArrowToBase()
	{
		yield return new WaitForSeconds(.5f);
		ShowArrowToBase();
	}

	IEnumerator DelayedShowArrowToMaterial()
	{
		yield return new WaitForSeconds(.5f);
		ShowArrowToMaterial();
	}

	IEnumerator DelayedShowArrowToConfirm()
	{
		yield return new WaitForSeconds(.5f);
		ShowArrowToConfirmButton();
	}

	IEnumerator DelayedShowArrowAtBack()
	{
		yield return new WaitForSeconds(.5f);
		ShowBackButton();
	}

	void ShowArrowToBase()
	{
		dialogHelper.gameObject.SetActive(false);
		arrowToBase.SetActive(true);
	}

	/// <summary>
	/// The flag is set first, so any later SetMonsterAsBase call returns at once and the base slot
	/// cannot be replaced.
	/// </summary>
	public void TutorialBaseAdded()
	{
		hasPlacedBaseUnit = true;
		arrowToBase.SetActive(false);
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(ShowArrowToMaterial);
	}

	void ShowArrowToMaterial()
	{
		dialogHelper.gameObject.SetActive(false);
		arrowToMaterial.SetActive(true);
	}

	void QueuePreConfirmTutorialDialog()
	{
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(ShowArrowToConfirmButton);
	}

	void QueueAfterFusionTutorialDialog()
	{
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(4, ShowBackButton);
	}

	/// <summary>
	/// After the material is placed, the pre-confirm dialog is queued, and closing it leads to
	/// ShowArrowToConfirmButton.
	/// </summary>
	public void TutorialMaterialAdded()
	{
		hasPlacedMaterialUnit = true;
		arrowToMaterial.SetActive(false);
		QueuePreConfirmTutorialDialog();
	}

	/// <summary>
	/// Uses the controller's shared arrow rather than a screen-owned one. It sets rotation 90,
	/// places the arrow at the confirm button, then offsets it by 480 on local x.
	/// </summary>
	void ShowArrowToConfirmButton()
	{
		dialogHelper.gameObject.SetActive(false);
		tutorialMainController.arrowTransform.eulerAngles = new Vector3(0f, 0f, 90f);
		tutorialMainController.arrowTransform.position = confirmButton.transform.position;
		tutorialMainController.arrowTransform.AddLocalPositionX(480f);
		tutorialMainController.arrowTransform.gameObject.SetActive(true);
	}

	/// <summary>
	/// Enabling the collider here is the only place the back button becomes pressable. The arrow is
	/// set to rotation 0 at the button and offset by -230 on local y.
	/// </summary>
	void ShowBackButton()
	{
		dialogHelper.gameObject.SetActive(false);
		backButtonCollider.enabled = true;
		tutorialMainController.arrowTransform.eulerAngles = new Vector3(0f, 0f, 0f);
		tutorialMainController.arrowTransform.position = backButtonCollider.transform.position;
		tutorialMainController.arrowTransform.AddLocalPositionY(-230f);
		tutorialMainController.arrowTransform.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns control to the party screen's step chain. Because FuseSuccessCallback has already
	/// saved step 3, CheckTutorial skips the fusion step.
	/// </summary>
	public void BackButtonPressed()
	{
		tutorialMainController.arrowTransform.gameObject.SetActive(false);
		TutorialPartyManager.Instance.CheckTutorial();
	}

	/// <summary>
	/// Does not call the base handler. It fuses directly, then clears the two box ids and hides the
	/// arrow.
	/// </summary>
	public override void OnClickAttemptFuse()
	{
		FuseMonster();
		StartCoroutine(ConfirmFused());
	}

	IEnumerator ConfirmFused()
	{
		tutorialMainController.arrowTransform.gameObject.SetActive(false);
		// Both box ids are cleared once fusion is attempted.
		tutorialBaseBoxId = Constants.defaultId;
		tutorialMaterialBoxId = Constants.defaultId;

		yield return null;
	}

	protected override void FuseSuccessCallback(string data)
	{
		// Step 3 is saved before the base callback runs, so IsFusionTutorialCompleted is already
		// true by the time later screens check it.
		LocalSaveManager.Instance.UpdateTutorialCompletion(3);
		base.FuseSuccessCallback(data);
	}

	/// <summary>
	/// Turns off the confirm button and clears the slots, then queues dialog 4. Closing that dialog
	/// calls ShowBackButton.
	/// </summary>
	public override void FusionEnded()
	{
		hasFinishedFusion = true;
		SetConfirmButton(false);
		hasFinishedFusion = true;
		base.FusionEnded();
		RemoveMonsterAtBase();
		ClearAllMaterials();
		QueueAfterFusionTutorialDialog();
	}

	public override void TransitionIn()
	{
		UIMonsterSelector.Instance.ShowSelector("Fusion Overlay");
		MainController.Instance.HideTopUiPart();
		MainController.Instance.ShowBottomUiPart();
		mainTransitionHandler.TransitionIn();

		// Example: if a base and a material are placed but fusion has not ended, the code reaches
		// DelayedShowArrowToConfirm. With no base placed, it goes back to the base arrow.
		if (hasPlacedBaseUnit)
		{
			if (hasPlacedMaterialUnit)
			{
				if (hasFinishedFusion)
				{
					StartCoroutine(DelayedShowArrowAtBack());
				}
				else
				{
					StartCoroutine(DelayedShowArrowToConfirm());
				}
			}
			else
			{
				StartCoroutine(DelayedShowArrowToMaterial());
			}
		}
		else
		{
			StartCoroutine(DelayedShowArrowToBase());
		}
	}

	/// <summary>
	/// Hides both screen arrows and the shared arrow, so none stays visible on the next screen.
	/// </summary>
	public override void TransitionOut()
	{
		arrowToBase.SetActive(false);
		arrowToMaterial.SetActive(false);
		tutorialMainController.DisableArrow();
		base.TransitionOut();
	}

	/// <summary>
	/// Removing a base or a material does nothing in the tutorial, so units stay in their slots.
	/// This includes the call made from FusionEnded.
	/// </summary>
	public override void RemoveMonsterAtBase()
	{
		return;
	}

	public override void RemoveMonsterAsMaterial(int containerId, int boxId)
	{
		return;
	}

	/// <summary>
	/// Only the first base placement reaches the base class; SetMonsterAsMaterial below guards the
	/// material the same way.
	/// </summary>
	public override void SetMonsterAsBase(int boxId)
	{
		if (hasPlacedBaseUnit)
		{
			return;
		}
		base.SetMonsterAsBase(boxId);
	}

	public override void SetMonsterAsMaterial(int containerId, int boxId)
	{
		if (hasPlacedMaterialUnit)
		{
			return;
		}
		base.SetMonsterAsMaterial(containerId, boxId);
	}

	/// <summary>
	/// Both warning prompts are emptied and show nothing during the tutorial.
	/// </summary>
	protected override void PromptHighRarityWarning(){
	}

	protected override void PromptMaxLevelWarning(){
	}
}
