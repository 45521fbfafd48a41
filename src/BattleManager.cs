using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Runs the quest chosen on the map: one round per entry of the quest's battle_list, its enemies
/// placed on the enemy grid and the turns played by the TurnManager. Rewards picked up during the
/// battle are kept here; winning the last round saves them, sends the player data to the server
/// and then loads the reward scene.
/// </summary>
public class BattleManager : MonoBehaviour {

	public static BattleManager Instance;

	/// <summary>
	/// The reward scenes, loaded once the server has the won battle's results.
	/// </summary>
	public const string rewardSceneName = "Reward";
	public const string tutorialRewardSceneName = "TutorialReward";

	protected bool __isTutorial = false;

	[SerializeField] protected UILabel battleNumberLabel;
	[SerializeField] protected EnemyGrid enemyGrid;
	[SerializeField] protected WallAnimation wallAnim;
	[SerializeField] protected BackgroundScroll bgScroll;
	[SerializeField] protected GameObject bossWarningSign;
	[SerializeField] protected float bossWarningShowTime = 3f;
	[SerializeField] protected GameObject victoryGO;
	[SerializeField] protected EndOfBattleRewards endOfBattleRewards;
	[SerializeField] protected ComboCounter comboCounter;

	public bool hasWin = false;

	public bool isWeaknessHitSlowdownApplied = false;
	public float timeScaleSlowdownValue = 0.2f;
	public float timeScaleSlowdownDuration = 0.6f;

	protected int areaId;
	protected int questId;
	protected bool isEvent;
	protected int partyId;

	protected JSONObject stageData;
	protected int currentBattle = 0;
	protected int totalBattle = 0;
	protected List<int> totalMonsterInBattle = new List<int>();

	/// <summary>
	/// Enemy turns taken while a boss was alive; the quest's turn reward compares it with
	/// max_turn_to_defeat.
	/// </summary>
	protected int bossTurnCount = 0;

	/// <summary>
	/// The longest combo of a single shot; the quest's combo reward compares it with combo_count.
	/// </summary>
	protected int maxComboCount = 0;

	protected int goldCollected = 0;
	protected int magicStoneCollected = 0;
	protected List<int> eggCollectedIds = new List<int>();
	protected List<int> evoCollectedIds = new List<int>();
	protected List<int> evoCollectedAmount = new List<int>();

	protected bool isWaitingForRevive = false;
	protected bool isBattleLost = false;

	private Vector3 cameraOrigin;

	protected virtual void Awake() {
		Instance = this;
	}

	/// <summary>
	/// The quest comes from BattlePersistentData (for an event battle areaId is the event). The
	/// party's and the helper's images are fetched before the pawns are set up. A battle resumed
	/// from LoadPlayerData goes on from its snapshot: its quest and round, its pawns and its drops.
	/// </summary>
	IEnumerator Start() {
		BattleSnapShot snapShot = BattleSnapShotManager.Instance.WasInBattle ? BattleSnapShotManager.Instance.GetBattleSnapShot() : null;
		if (snapShot != null) {
			BattlePersistentData.Instance.SetBattleId(snapShot.areaId, snapShot.questId);
			BattlePersistentData.Instance.isEvent = snapShot.isEvent;
			BattlePersistentData.Instance.partyId = snapShot.partyId;
			currentBattle = snapShot.currentBattle;
		}

		areaId = BattlePersistentData.Instance.areaId;
		questId = BattlePersistentData.Instance.questId;
		isEvent = BattlePersistentData.Instance.isEvent;
		partyId = BattlePersistentData.Instance.partyId;

		if (isEvent) {
			stageData = DBManager.Instance.GetEventData(areaId, questId);
		} else {
			stageData = DBManager.Instance.GetQuestData(areaId, questId);
		}

		JSONArray battleList = stageData["battle_list"].Array;
		totalBattle = battleList.Length;
		for (int i = 0; i < battleList.Length; i++) {
			totalMonsterInBattle.Add(battleList[i].Obj["battles"].Array.Length);
		}

		cameraOrigin = Camera.main.transform.position;

		yield return StartCoroutine(AssetBundleManager.Instance.CollectRequiredBattleAssets(areaId, questId, isEvent, partyId, FriendHelperData.Instance.monsterId));

		SetupPlayerPawns();
		if (snapShot != null) {
			for (int i = 0; i < snapShot.pawnStates.Count; i++) {
				PlayerManager.Instance.playerPawns[i].JumpStartState(snapShot.pawnStates[i]);
			}
			endOfBattleRewards.SetData(snapShot.rewardState);
		} else {
			endOfBattleRewards.AssignRewards(isEvent, areaId, questId);
		}
		comboCounter.InitCombo();

		Debug.Log("Battle start: " + (isEvent ? "event " : "area ") + areaId + ", quest " + questId + ", " + totalBattle + " rounds");

		SetBattleForCurrentRound();
	}

	/// <summary>
	/// The party's three monsters take the first pawns and the helper the next one. The party's HP
	/// is the sum of their HP.
	/// </summary>
	void SetupPlayerPawns() {
		JSONArray boxIds = DBManager.Instance.GetPlayerData()["parties"].Array[partyId].Obj["monster_box_id"].Array;
		List<PlayerPawn> pawns = PlayerManager.Instance.playerPawns;
		int totalHealth = 0;

		for (int i = 0; i < pawns.Count; i++) {
			int monsterId;
			if (i < boxIds.Length) {
				monsterId = pawns[i].SetupPawn(DBManager.Instance.GetAllyBoxData((int)boxIds[i].Number));
			} else {
				monsterId = pawns[i].SetupHelperPawn();
			}

			PlayerManager.Instance.SetupActiveSkillUI(i, monsterId);
			totalHealth += pawns[i].health;
		}

		PlayerHealth.Instance.SetupPlayerHealth(totalHealth);
	}

	protected virtual void SetBattleForCurrentRound() {
		SoundManager.Instance.PlayWithDelay(SFX.MonsterAppear, 0.5f);

		battleNumberLabel.text = (currentBattle + 1).ToString() + " / " + totalBattle.ToString();

		JSONArray battles = stageData["battle_list"].Array[currentBattle].Obj["battles"].Array;
		for (int i = 0; i < totalMonsterInBattle[currentBattle]; i++) {
			JSONObject monsterQuestData = battles[i].Obj;
			ItemPoolManager.Instance.UseEnemyPawn(monsterQuestData, enemyGrid.GetPosition((int)monsterQuestData["position"].Number));
		}

		StartCoroutine(StartRound());
	}

	protected virtual IEnumerator StartRound() {
		yield return new WaitForSeconds(1.0f);

		StartCoroutine(TurnManager.Instance.StartRound());
	}

	/// <summary>
	/// Called by the TurnManager when the round has no enemy left: the last round wins the battle,
	/// any other leads to the next one.
	/// </summary>
	public void RoundCleared() {
		Debug.Log("Round " + (currentBattle + 1) + " / " + totalBattle + " cleared");

		if (IsLastBattle()) {
			WinBattle();
		} else {
			currentBattle++;
			StartCoroutine(GoToNextRound());
		}
	}

	/// <summary>
	/// Walls up, the background scrolls to the next round, walls down. A boss's first round
	/// scrolls for bossWarningShowTime behind the warning sign and switches to the boss music.
	/// </summary>
	public virtual IEnumerator GoToNextRound() {
		bool isBoss = IsBossFirstSpawn();

		wallAnim.WallUp();

		yield return new WaitForSeconds(0.5f);

		bgScroll.StartScroll();

		if (isBoss) {
			bossWarningSign.SetActive(true);
			SoundManager.Instance.Play(SFX.BossWarning);
		}

		yield return new WaitForSeconds(isBoss ? bossWarningShowTime : 1.5f);

		bgScroll.StopScroll();

		if (isBoss) {
			bossWarningSign.SetActive(false);
			SoundManager.Instance.Play(BGM.BattleBoss, true, true);
		}

		wallAnim.WallDown();

		yield return new WaitForSeconds(isBoss ? 2.0f : 0.5f);

		SetBattleForCurrentRound();

		TurnManager.Instance.UpdateTurnCount();
	}

	public bool IsLastBattle() {
		return currentBattle == totalBattle - 1;
	}

	/// <summary>
	/// True when the current round is the first one with a boss in it.
	/// </summary>
	public bool IsBossFirstSpawn() {
		for (int i = 0; i <= currentBattle; i++) {
			JSONArray battles = stageData["battle_list"].Array[i].Obj["battles"].Array;
			for (int j = 0; j < battles.Length; j++) {
				if (battles[j].Obj["is_boss"].Boolean) {
					return i == currentBattle;
				}
			}
		}
		return false;
	}

	protected virtual void WinBattle() {
		GA.API.Design.NewEvent(CustomDesignEvent.GenerateProgressEvent(ProgressType.Complete, areaId, questId));
		hasWin = true;

		Debug.Log("Battle won");

		StartCoroutine(DropRewards());
	}

	IEnumerator DropRewards() {
		yield return new WaitForSeconds(0.5f);

		SoundManager.Instance.Play(SFX.VictoryCoinDropping);
		endOfBattleRewards.DropRewards();

		StartCoroutine(MoveToRewardScene());
	}

	/// <summary>
	/// The drops can be picked up for 4 s; then the results are saved and sent, and the reward
	/// scene loads once the server has them.
	/// </summary>
	protected virtual IEnumerator MoveToRewardScene() {
		yield return new WaitForSeconds(4.0f);
		SaveBattleData();
		SaveQuestRewardData();
		SoundManager.Instance.Play(BGM.Victory, false, true);
		yield return new WaitForSeconds(1.0f);
		victoryGO.SetActive(true);

		yield return new WaitForSeconds(2.5f);

		DoUpdateNetworkPlayerData();
	}

	/// <summary>
	/// Hands what was picked up during the battle to BattlePersistentData for the reward scene.
	/// </summary>
	protected void SaveBattleData() {
		BattlePersistentData data = BattlePersistentData.Instance;

		data.totalGold = goldCollected;
		data.eggDroppedIds.Clear();
		data.eggDroppedIds.AddRange(eggCollectedIds);
		data.evoDroppedIds.Clear();
		data.evoDroppedIds.AddRange(evoCollectedIds);
		data.evoDroppedAmount.Clear();
		data.evoDroppedAmount.AddRange(evoCollectedAmount);

		data.comboCount = maxComboCount;
		data.totalTurnTaken = bossTurnCount;
	}

	/// <summary>
	/// Rolls the after-battle rewards (they add to the drops saved before) and records the quest's
	/// collected drops, which the quest list on the map shows. Event quests are recorded by their
	/// id, normal quests by their place in the area.
	/// </summary>
	protected void SaveQuestRewardData() {
		BattlePersistentData data = BattlePersistentData.Instance;

		QuestRewards questRewards = new QuestRewards();
		questRewards.GenerateAllRewards();
		data.questRewards = questRewards;

		if (isEvent) {
			LocalSaveManager.Instance.SaveEventQuestCollectedReward((int)stageData["id"].Number, new List<int>(data.eggDroppedIds), new List<int>(data.evoDroppedIds));
		} else {
			LocalSaveManager.Instance.SaveNormalQuestCollectedReward(questId, new List<int>(data.eggDroppedIds), new List<int>(data.evoDroppedIds));
		}
	}

	/// <summary>
	/// Keeps the player data as it was for the reward scene, applies the battle's results to it
	/// (gold, magic stones, quest and mission, exp, items, 20 friend points for a friend's help or
	/// 10) and sends it with the dropped monsters, which the server adds as new boxes.
	/// </summary>
	protected void DoUpdateNetworkPlayerData() {
		BattlePersistentData data = BattlePersistentData.Instance;
		data.stalePlayerData = JSONObject.Parse(DBManager.Instance.GetPlayerData().ToString());

		DBManager.Instance.AddGold(data.totalGold);
		DBManager.Instance.AddMagicStone(magicStoneCollected);

		if (!isEvent) {
			DBManager.Instance.AddToCompletedQuest(areaId, questId);
			DBManager.Instance.UpdateMission(areaId, questId);
		}

		DBManager.Instance.AddPlayerExp((int)stageData["reward"].Obj["exp"].Number);
		DBManager.Instance.AddEvolutionItemsAfterBattle(data.evoDroppedIds, data.evoDroppedAmount);

		if (FriendHelperData.Instance.isFriend) {
			DBManager.Instance.AddFriendPoints(20);
		} else {
			DBManager.Instance.AddFriendPoints(10);
		}

		SendPlayerData();
	}

	void SendPlayerData() {
		StartCoroutine(NetworkManager.Instance.UpdatePlayerDataAfterBattle(BattlePersistentData.Instance.eggDroppedIds, UpdatePlayerDataSuccessCallback, UpdatePlayerDataFailedCallback));
	}

	/// <summary>
	/// The server's answer replaces the local player data (the new boxes get their ids there).
	/// Winning the tutorial battle completes tutorial step 1.
	/// </summary>
	void UpdatePlayerDataSuccessCallback(string data) {
		DBManager.Instance.UpdatePlayerData(data);
		BattleSnapShotManager.Instance.Reset();

		if (__isTutorial) {
			LocalSaveManager.Instance.UpdateTutorialCompletion(1);
			SceneManager.Instance.LoadScene(tutorialRewardSceneName);
		} else {
			LocalSaveManager.Instance.LikeAndRateComplex();
			SceneManager.Instance.LoadScene(rewardSceneName);
		}
	}

	/// <summary>
	/// The results are already applied locally, so a retry only sends them again.
	/// </summary>
	void UpdatePlayerDataFailedCallback(string error) {
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryUpdatePlayerData);
	}

	void RetryUpdatePlayerData(GameObject go) {
		SendPlayerData();
	}

	#region Turn events
	public void AddCombo() {
		comboCounter.Add();
	}

	/// <summary>
	/// Called by the TurnManager when a shot is over: the combo counter fades out and starts again
	/// from 0 for the next shot.
	/// </summary>
	public void ShotEnded() {
		int comboCount = comboCounter.GetCurrentComboCount();
		if (comboCount > 0) {
			maxComboCount = Mathf.Max(maxComboCount, comboCount);
			comboCounter.Hide();
			comboCounter.InitCombo();
		}

		isWeaknessHitSlowdownApplied = false;

		SaveSnapShot();
	}

	/// <summary>
	/// Once per player turn, when the shot is over, the battle is saved so that it can be resumed
	/// after the app was quit. The tutorial battle is not saved.
	/// </summary>
	void SaveSnapShot() {
		if (__isTutorial) {
			return;
		}

		BattleSnapShot snapShot = new BattleSnapShot();
		snapShot.areaId = areaId;
		snapShot.questId = questId;
		snapShot.isEvent = isEvent;
		snapShot.partyId = partyId;
		snapShot.currentBattle = currentBattle;
		snapShot.helperState.ExtractData(FriendHelperData.Instance);
		List<PlayerPawn> pawns = PlayerManager.Instance.playerPawns;
		for (int i = 0; i < pawns.Count; i++) {
			PawnState state = new PawnState();
			state.ExtractData(pawns[i]);
			snapShot.pawnStates.Add(state);
		}
		snapShot.rewardState.ExtractData(endOfBattleRewards);

		BattleSnapShotManager.Instance.SaveBattleSnapShot(snapShot);
	}

	public void AddBossTurn() {
		bossTurnCount++;
	}

	/// <summary>
	/// Every drop picked up: coins and chests, and the eggs and items enemies drop. A monster
	/// counts once per amount; an item's amounts add up per item id.
	/// </summary>
	public void AddReward(RewardType rewardType, int amount, int id) {
		Debug.Log("Picked up " + rewardType + " x" + amount + " (id " + id + ")");

		switch (rewardType) {
			case RewardType.Gold:
				goldCollected += amount;
				break;

			case RewardType.MagicStone:
				magicStoneCollected += amount;
				break;

			case RewardType.Monster:
				for (int i = 0; i < amount; i++) {
					eggCollectedIds.Add(id);
				}
				break;

			case RewardType.Evolution:
				int index = evoCollectedIds.IndexOf(id);
				if (index == -1) {
					evoCollectedIds.Add(id);
					evoCollectedAmount.Add(amount);
				} else {
					evoCollectedAmount[index] += amount;
				}
				break;
		}
	}
	#endregion

	#region Lose and revive
	/// <summary>
	/// The party's HP is gone: the revive window opens and the turns wait for the answer.
	/// </summary>
	public IEnumerator WaitForRevive() {
		Debug.Log("Party defeated");

		isWaitingForRevive = true;
		LoseHelper.Instance.ShowRevivePlayerPanel();

		while (isWaitingForRevive) {
			yield return null;
		}
	}

	/// <summary>
	/// Costs one magic stone (LoseHelper lets only a player with a stone get here) and restores
	/// the party's HP in full. The spent stone is sent to the server at once.
	/// </summary>
	public void RevivePlayer() {
		DBManager.Instance.AddMagicStone(-1);
		GetMagicStones.Instance.UpdateMagicStoneText();

		PlayerHealth.Instance.RestorePlayerHealth(PlayerHealth.Instance.GetPlayerMaxHealth());

		Debug.Log("Party revived, magic stones left: " + DBManager.Instance.GetMagicStoneAmount());

		SendReviveData();

		isWaitingForRevive = false;
	}

	void SendReviveData() {
		StartCoroutine(NetworkManager.Instance.UpdatePlayerDataAfterBattle(new List<int>(), ReviveDataSuccessCallback, ReviveDataFailedCallback));
	}

	void ReviveDataSuccessCallback(string data) {
		DBManager.Instance.UpdatePlayerData(data);
	}

	void ReviveDataFailedCallback(string error) {
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryReviveData);
	}

	void RetryReviveData(GameObject go) {
		SendReviveData();
	}

	/// <summary>
	/// The player gave up: nothing of the battle is kept and the main scene loads.
	/// </summary>
	public void BattleIsLost() {
		Debug.Log("Battle lost");

		isBattleLost = true;
		isWaitingForRevive = false;

		BattleSnapShotManager.Instance.Reset();
		SoundManager.Instance.FadeOutCurrentBGM();
		SceneManager.Instance.LoadScene("Main");
	}

	public bool IsBattleLost() {
		return isBattleLost;
	}
	#endregion

	#region Effects
	public IEnumerator CameraShake(float duration, float magnitude) {
		Transform cameraTransform = Camera.main.transform;
		float elapsed = 0f;

		while (elapsed < duration) {
			elapsed += Time.deltaTime;
			// The shake dies down to nothing over the duration.
			float damper = 1f - Mathf.Clamp01(elapsed / duration);
			cameraTransform.position = cameraOrigin + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * magnitude * damper;
			yield return null;
		}

		cameraTransform.position = cameraOrigin;
	}

	public void TriggerEnemyDamagedEffect() {
		StartCoroutine(CameraShake(0.1f, 0.05f));
	}

	public void TriggerReactiveEffect() {
		Debug.Log("Reactive skills armed");
	}

	/// <summary>
	/// A weak point hit slows the game (and its sounds) for timeScaleSlowdownDuration real
	/// seconds, unless a slowdown is already running.
	/// </summary>
	public void WeaknessHitEffect(Vector3 pos) {
		StartCoroutine(CameraShake(0.2f, 0.15f));

		if (Time.timeScale < 1f) {
			return;
		}

		StartCoroutine(WeaknessHitSlowDown());
	}

	IEnumerator WeaknessHitSlowDown() {
		isWeaknessHitSlowdownApplied = true;
		Time.timeScale = timeScaleSlowdownValue;
		SoundManager.Instance.SlowMo(timeScaleSlowdownValue);

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(timeScaleSlowdownDuration));

		Time.timeScale = 1f;
		SoundManager.Instance.SlowMo(1f);
	}
	#endregion
}
