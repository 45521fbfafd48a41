/*
 * Runs the startup flow. Players with the default id go to tutorial monster selection. Others
 * fetch player data after a short wait, store it, and then go on to a tutorial, a
 * resume-or-forfeit battle prompt, or the main scene. A failure shows a retry window that reruns
 * the fetch.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections;

public class LoadPlayerData : MonoBehaviour {
	int playerId;

	[SerializeField]
	WindowTransitionHandler windowContinueBattle;

	void Start()
	{
		playerId = LocalSaveManager.Instance.GetPlayerId ();

		if (playerId == Constants.defaultId)
		{
			SceneManager.Instance.LoadScene("TutorialMonsterSelect");
		}
		else
		{
			StartCoroutine (LoadData());
		}
	}

	IEnumerator LoadData () {
		yield return new WaitForSeconds (0.75f);
		// get the player data
		StartCoroutine( NetworkManager.Instance.GetPlayerData(playerId, LoadPlayerDataSuccess, LoadPlayerDataFailed));

	}

	void LoadPlayerDataSuccess(string data)
	{
		JSONObject result = JSONObject.Parse(data);
		// A reply that has a status key is treated as a server error and sent to the failure path.
		if(result.ContainsKey("status")) {
			// there is an error here
			LoadPlayerDataFailed(result["message"].Str);
			return;
		}

		// fade out to main screen
		ScreenFader.Instance.FadeOut();

		// save all of the data to DB
		DBManager.Instance.UpdatePlayerData(data);

		DBManager.Instance.UpdateBoxId();

		LocalSaveManager.Instance.CleanUpMonsterIds();

		if (!LocalSaveManager.Instance.tutorialCompleted.Contains(1)){
			SceneManager.Instance.DisableAllInput();
			SoundManager.Instance.FadeOutCurrentBGM ();
			// The load delay follows the fader speed; a speed of 2 gives a 0.5 second delay.
			SceneManager.Instance.LoadScene ("TutorialBattleExplaination", 1/ScreenFader.Instance.fadeSpeed);
		} else {
			CheckForOnGoingBattle ();
		}
	}

	/// <summary>
	/// Restores the friend helper from the saved battle snapshot before loading the Battle scene.
	/// </summary>
	public void OnClickResumePreviousBattle() {
		// pass the data to the next scene
		SceneManager.Instance.DisableAllInput ();
		windowContinueBattle.TransitionOut ();

		// always use data to load the scene, good trigger for fade out too
		FriendHelperData.Instance.SetData (BattleSnapShotManager.Instance.GetBattleSnapShot().helperState);
		SoundManager.Instance.FadeOutCurrentBGM ();
		SceneManager.Instance.LoadScene("Battle", 0.75f);
	}

	/// <summary>
	/// Clears the saved snapshot, then redirects as if no battle was pending.
	/// </summary>
	public void OnClickForfeitPreviousBattle() {
		// release all the data
		BattleSnapShotManager.Instance.Reset ();
		windowContinueBattle.TransitionOut ();

		StartCoroutine (DelayedRedirection());
	}

	void CheckForOnGoingBattle () {
		if (BattleSnapShotManager.Instance.WasInBattle) {
			windowContinueBattle.TransitionIn();
		} else {
			StartCoroutine(DelayedRedirection());
		}
	}

	IEnumerator DelayedRedirection () {
		yield return new WaitForSeconds(0.75f);

		// The tutorial path is taken while full tutorial mode is on and any of steps 3 to 8 is
		// incomplete.
		if (LocalSaveManager.Instance.isFullTutorial &&
			(!LocalSaveManager.Instance.tutorialCompleted.Contains(3)||
			 !LocalSaveManager.Instance.tutorialCompleted.Contains(4)||
			 !LocalSaveManager.Instance.tutorialCompleted.Contains(5)||
			 !LocalSaveManager.Instance.tutorialCompleted.Contains(7)||
			 !LocalSaveManager.Instance.tutorialCompleted.Contains(8)||
			 !LocalSaveManager.Instance.tutorialCompleted.Contains(6))
			) 		
		{
			// Loads the tutorial manager scene additively only when no instance exists yet, so no
			// duplicate is created.
			if (TutorialManager.Instance == null) {
			    Application.LoadLevelAdditive ("TutorialManager");
			}
			SceneManager.Instance.LoadScene ("TutorialMain");
		}
		else {
			SceneManager.Instance.LoadScene ("Main");
			
		}
	}

	/// <summary>
	/// Retry callback; the clicked GameObject is not used, and the fetch restarts after the same
	/// 0.75 second wait.
	/// </summary>
	void RetryLoad(GameObject go) {
		StartCoroutine (LoadData());

	}

	void LoadPlayerDataFailed(string data)
	{
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryLoad);

	}
	/// <summary>
	/// Dismisses the title backdrop whenever this object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		TitleBackDropManager.Instance.Dismiss();
	}
}
