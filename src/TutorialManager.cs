/*
 * Keeps the three monsters chosen at the start and creates the player through NetworkManager. On
 * success it stores the player data, the player id and each chosen monster, saves step 0, and
 * fades to the battle explanation scene. On failure it shows an error window and turns input back
 * on. Other tutorial code also uses its step queries. One Instance is kept.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {
	public static TutorialManager Instance;
	public System.Collections.Generic.List<int> chosenMonsterIds = new System.Collections.Generic.List<int>();

	#region Unity updates
	void Awake()
	{
		// A later copy removes only this component with Destroy(this), leaving its GameObject in
		// place, and the first Instance remains.
		if (Instance != null)
		{
			Destroy(this);
			return;
		}
		Instance = this;
	}

    #endregion


	#region Tutorial
    private void PlayerCreationSuccess(string data)
	{
		DBManager.Instance.UpdatePlayerData(data);
		LocalSaveManager.Instance.SavePlayerId((int)DBManager.Instance.GetPlayerData()["id"].Number);
		// Each of the three picked ids is saved through SaveAllyDictionaryId.
		for (int i = 0; i < chosenMonsterIds.Count; i++){
			LocalSaveManager.Instance.SaveAllyDictionaryId(chosenMonsterIds[i]);
		}
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);

		StartCoroutine(LoadBattle());
	}


    IEnumerator LoadBattle()
	{
		// Input stays off during the fade and is turned back on just before the scene load.
		SceneManager.Instance.DisableAllInput();
		ScreenFader.Instance.FadeOut();
		SoundManager.Instance.FadeOutCurrentBGM();
		yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed);
		SceneManager.Instance.EnableAllInput();
		SceneManager.Instance.LoadScene("TutorialBattleExplaination");
	}

	private void PlayerCreationFailed(string error)
	{
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
		// Turns input back on after SelectMonsterCompleted disabled it, so the player can try
		// again.
		SceneManager.Instance.EnableAllInput();
	}

	public void SelectMonsterCompleted(string playerName , MonsterPick pickedIds){
		SceneManager.Instance.DisableAllInput();
        // The list is cleared first so a repeated pick sends exactly three ids: leader, second and
        // third.
        chosenMonsterIds.Clear();
        chosenMonsterIds.Add(pickedIds.leaderId);
        chosenMonsterIds.Add(pickedIds.secondId);
        chosenMonsterIds.Add(pickedIds.thirdId);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		StartCoroutine(NetworkManager.Instance.CreatePlayer(playerName, chosenMonsterIds, PlayerCreationSuccess, PlayerCreationFailed));
	}

    #endregion

	#region Utility
    public void BattleExplainationCompleted()
	{
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
	}

	/// <summary>
	/// These three queries only check whether step ids 3, 4 or 7 are in the saved completion list.
	/// </summary>
	public bool IsFusionTutorialCompleted()
	{
		return LocalSaveManager.Instance.tutorialCompleted.Contains(3);
	}

	public bool IsEvolutionTutorialCompleted()
	{
		return LocalSaveManager.Instance.tutorialCompleted.Contains(4);
	}

	public bool IsMissionTutorialCompleted()
	{
		return LocalSaveManager.Instance.tutorialCompleted.Contains(7);
	}
	#endregion
}
