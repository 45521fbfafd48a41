/*
 * Tutorial version of the map that reveals the second area and allows only area 1 to be opened.
 * DelayedShowNewAreas shows the areas already visible, animates and saves any new ones up to two,
 * then, if step 5 is unsaved, shows a dialog and puts the controller arrow on area 1. A successful
 * player-data update saves step 5. The helper dialog is shown the first time EnableHelper runs.
 */
using UnityEngine;
using System.Collections;

public class TutorialMapManager : MapManager
{
	TutorialMainController tutorialMainController;

	public TutorialDialogHelper dialogHelper;

	bool hasHelperDialogShown;

	protected override void Start()
	{
		// Start does not call the base Start. It sets the tutorial flag and runs only these setup
		// calls.
		__isTutorial = true;
		UpdateNewVisibleAreas();
		InitAvatar();
		tutorialMainController = (TutorialMainController)MainController.Instance;
	}

	protected override IEnumerator DelayedShowNewAreas()
	{
		int stagesUnlocked = 2;
		// Example: with no saved areas, visibleAreas is 1. The first loop is skipped, and the
		// second runs once for i = 1, saving areaButtons[1].areaId, filling areaPaths[0] and
		// playing the new-location effect. With two or more saved areas, only the first loop runs.
		int visibleAreas = Mathf.Max(1, LocalSaveManager.Instance.VisibleAreasCount());
		Debug.Log(stagesUnlocked + " " + visibleAreas);
		areaButtons[0].gameObject.SetActive(true);
		SceneManager.Instance.DisableAllInput();
		for (int i = 1; i < visibleAreas; i++)
		{
			areaButtons[i].gameObject.SetActive(true);
			areaPaths[i - 1].ForceFullPath();
		}
		for (int i = visibleAreas; i < stagesUnlocked; i++)
		{
			LocalSaveManager.Instance.SaveVisibleArea(areaButtons[i].areaId);
			if (i > 0)
			{
				areaPaths[i - 1].DoPathFill();
				yield return new WaitForSeconds(1f / areaPaths[i - 1].speed);
			}
			areaButtons[i].gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
			Instantiate(effectNewLocation, areaButtons[i].transform.position, Quaternion.identity);
			areaButtons[i].Icon.DoNewLocation();
			yield return new WaitForSeconds(3f);
		}

		SceneManager.Instance.EnableAllInput();

		// If step 5 is already saved, area 1 and the avatar drop to depth -1 instead of being
		// highlighted.
		if (!LocalSaveManager.Instance.tutorialCompleted.Contains(5))
		{
			QueueNewLocationDialog();
		}
		else
		{
			areaButtons[1].GetComponent<UIPanel>().depth = -1;
			avatar.GetComponent<UIPanel>().depth = -1;
		}
		BattlePersistentData.Instance.hasEngagedBattle = false;
	}

	void QueueNewLocationDialog()
	{
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(2, ShowArrowOnNewLocation);
	}

	void ShowArrowOnNewLocation()
	{
		dialogHelper.gameObject.SetActive(false);
		tutorialMainController.blackBg.SetActive(true);
		tutorialMainController.SetArrow(areaButtons[1].transform.position, new Vector3(0f, 250f), 180f);
		tutorialMainController.EnableArrow();
	}

	public override void AreaClicked(int areaId)
	{
		// Clicks on any area other than 1 are ignored, so the tutorial can only go one way.
		if (areaId != 1)
		{
			return;
		}
		base.AreaClicked(areaId);
	}

	public void AreaButtonPressed()
	{
		tutorialMainController.blackBg.SetActive(false);
		tutorialMainController.DisableArrow();
		areaButtons[1].GetComponent<UIPanel>().depth = -1;
		avatar.GetComponent<UIPanel>().depth = -1;
	}

	protected override void PlayerDataUpdateSuccess(string data)
	{
		LocalSaveManager.Instance.UpdateTutorialCompletion(5);
		base.PlayerDataUpdateSuccess(data);
	}

	protected override void HelperDataUpdateFailed(string error)
	{
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
		ShowQuestSelection();
	}

	/// <summary>
	/// hasHelperDialogShown keeps this dialog to the first EnableHelper call only.
	/// </summary>
	void QueueSelectHelperDialog()
	{
		if (!hasHelperDialogShown)
		{
			hasHelperDialogShown = true;
			dialogHelper.gameObject.SetActive(true);
			dialogHelper.ShowTutorialDialog(HideSelectHelperDialog);
		}
	}

	void HideSelectHelperDialog()
	{
		dialogHelper.gameObject.SetActive(false);
	}

	protected override void EnableHelper()
	{
		base.EnableHelper();
		QueueSelectHelperDialog();
	}
}
