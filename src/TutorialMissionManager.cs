/*
 * Mission list for the tutorial that shows one completed mission, 0, and walks the player through
 * claiming it. SetupList adds that button, records mission 0 as completed in DBManager, and shows
 * a dialog that ends with an arrow on the button. Opening the mission info moves the arrow to the
 * claim button. OnRewardClaimed saves step 7, shows dialog 3, and passes on to the summon
 * highlight in TutorialMainController.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class TutorialMissionManager : MissionManager
{
	public TutorialDialogHelper dialogHelper;

	TutorialMainController tutorialMainController;
	/// <summary>
	/// Once set, a later SetupList call skips the pre-claim dialog.
	/// </summary>
	bool hasClaimedReward;

	[SerializeField]
	UIButton claimButton;

	protected override void Start()
	{
		tutorialMainController = (TutorialMainController)MainController.Instance;
		base.Start();
	}

	protected override void SetupList()
	{
		JSONObject playerMissions = DBManager.Instance.GetPlayerMissionData();
		
		// The button is added to the grid first, so it is last in buttonInstances, and every later
		// lookup uses Count - 1.
		buttonInstances.Add(Instantiate(buttonCompletedMission) as MissionButton);
		AddToGrid(buttonInstances[buttonInstances.Count-1]);

		DBManager.Instance.AddCompletedMission(0);

		buttonInstances[buttonInstances.Count - 1].SetupMissionCompleted(0, false);

		buttonInstances[buttonInstances.Count-1].gameObject.SetActive(true);

		if (!hasClaimedReward)
		{
			QueuePreClaimDialog();
		}
	}

	public void ActivatedButtonPressed()
	{
		tutorialMainController.DisableArrow();
	}

	public override void ShowMissionInfo(int missionId){
		base.ShowMissionInfo(missionId);
		QueueArrowAtClaimButton();
	}

	void QueueArrowAtClaimButton()
	{
		StartCoroutine(DelayedShowArrowAtClaimButton());
	}

	/// <summary>
	/// Hides the current arrow first, then after 0.5 s places it at the claim button with rotation
	/// 90 and an offset of 400 on x.
	/// </summary>
	IEnumerator DelayedShowArrowAtClaimButton()
	{
		ActivatedButtonPressed();
		yield return new WaitForSeconds(.5f);
		tutorialMainController.SetArrow(claimButton.transform.position, new Vector3(400f, 0), 90f);
		tutorialMainController.EnableArrow();
	}

	void QueuePreClaimDialog()
	{
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(ShowArrowAtFirstMissionButton);
	}

	void ShowArrowAtFirstMissionButton()
	{
		dialogHelper.gameObject.SetActive(false);
		tutorialMainController.SetArrow(buttonInstances[buttonInstances.Count - 1].transform.position, new Vector3(0f, -230f), 0f);
		tutorialMainController.EnableArrow();
	}

	public void OnRewardClaimed()
	{
		hasClaimedReward = true;
		LocalSaveManager.Instance.UpdateTutorialCompletion(7);
		StartCoroutine(DelayedRewardClaimDialog());
	}

	/// <summary>
	/// Turns input back on before dialog 3. Closing that dialog hides it and starts the summon
	/// highlight.
	/// </summary>
	IEnumerator DelayedRewardClaimDialog()
	{
		ActivatedButtonPressed();
		SceneManager.Instance.EnableAllInput();
		dialogHelper.gameObject.SetActive(true);
		dialogHelper.ShowTutorialDialog(3, HideRewardClaimDialog);
		yield return null;
	}
	void HideRewardClaimDialog()
	{
		dialogHelper.gameObject.SetActive(false);
		tutorialMainController.ShowSummonTutorial();
	}
}
