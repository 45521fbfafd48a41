/*
 * Drives the post-battle reward screen. Awake takes the quest rewards from battle persistent data.
 * Start reads the pre-battle player snapshot and the quest data, passes the coin and exp targets
 * to the result helper, fills the chest slots, shows leader and helper luck, and begins a timed
 * chest reveal. currentUI records the stage, and OnClick uses it either to skip the reveal or to
 * hide the chests and start the result view. Leaving fades the screen out and loads the tutorial
 * main scene only when tutorial 5 is done and 6 is not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class RewardManager : MonoBehaviour {
    public static RewardManager Instance;
	public QuestRewards questRewards;
	public List<RewardChestHelper> chestHelper;
    [SerializeField] private IconHelper leaderIcon;
    [SerializeField] private IconHelper helperIcon;
	[SerializeField] private UILabel leaderLuck;
	[SerializeField] private UILabel helperLuck;
	
	public RewardResultHelper resultHelper;
	public RewardFriendHelper friendHelper;

	/// <summary>
	/// The stage is 0 while chests reveal and 1 once all are shown. It becomes 2 after HideReward
	/// and 3 after ShowResult, and OnClick reacts only to 0 and 1.
	/// </summary>
	public int currentUI = 0;
	public GameObject rewardUI;
	public GameObject resultUI;
	public GameObject helperUI;
	
	/// <summary>
	/// This is a player data snapshot taken before the battle, so level, exp and party layout
	/// reflect the state before any rewards.
	/// </summary>
	protected JSONObject beforeUpdateData;

	/// <summary>
	/// Each entry is a reward type per chest slot, kept in slot order so that index i matches
	/// chestHelper[i].
	/// </summary>
	protected List<RewardType> rewardTypes = new List<RewardType>();

	protected JSONValue monsterAdded; 

	protected int addExp;
	protected int currentExp;
	protected int targetExp;
	protected int currentLevel;
	protected int targetCoin;

	void Awake() {
		Instance = this;
		questRewards = BattlePersistentData.Instance.questRewards;
	}
	
	protected virtual void Start() {
		GetRewardData();
		AssignRewards();
		UpdateLuckRewardData();
		StartCoroutine(ShowReward());
	}

	protected void UpdateLuckRewardData() {
		// The battle's party is picked by partyId, and the first monster box id in that party is
		// treated as the leader.
		JSONObject partyData = beforeUpdateData["parties"].Array[BattlePersistentData.Instance.partyId].Obj;
		int leaderBoxId = (int) partyData["monster_box_id"].Array[0].Number;

		GeneralMonsterData leaderGeneralData = DBManager.Instance.GetBoxGeneralMonsterData(leaderBoxId);
		JSONObject leaderExtraData = DBManager.Instance.GetAllyBoxData(leaderBoxId);
		GeneralMonsterData helperGeneralData = DBManager.Instance.GetDictionaryGeneralMonsterData(FriendHelperData.Instance.monsterId);

        leaderIcon.SetUiGeneric(DBManager.Instance.GetMonsterIdFromBoxId(leaderBoxId));
        helperIcon.SetUiGeneric(FriendHelperData.Instance.monsterId);

		// Displayed luck is base luck plus the box's extra luck. For example, base 3 and extra 2
		// shows 5.
		leaderLuck.text = (leaderGeneralData.luck + (int) leaderExtraData["extra_luck"].Number).ToString();
		helperLuck.text = (helperGeneralData.luck + FriendHelperData.Instance.extraLuck).ToString();
	}
	
	protected void GetRewardData() {
		beforeUpdateData = BattlePersistentData.Instance.stalePlayerData;
		JSONObject questData;
		if (BattlePersistentData.Instance.isEvent) {
			questData = DBManager.Instance.GetEventData(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId);
		} else {
			questData = DBManager.Instance.GetQuestData(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId);
		}
		currentLevel = (int) beforeUpdateData["level"].Number;
		currentExp = (int) beforeUpdateData["experience"].Number;
		addExp = (int) questData["reward"].Obj["exp"].Number;
		// For example, 400 current exp with a quest reward of 150 gives a target of 550, which the
		// result bar animates toward, possibly across level-ups.
		targetExp = currentExp + addExp;
		targetCoin = BattlePersistentData.Instance.totalGold;

		// The quest name is read from a key suffixed with the current language.
		resultHelper.SetTarget(targetCoin, currentLevel, currentExp, targetExp, questData["name_" + Constants.Language].Str, addExp);
	}
	
	protected void AssignRewards() {
		// The loop runs over chest slots, so questRewards must have at least that many entries,
		// and any extra entries are ignored.
		for (int i = 0; i < chestHelper.Count; i++) {
			rewardTypes.Add(questRewards.rewardTypes[i]);
			// None slots are left unset and never shown. Any type other than Evolution or Monster
			// is shown as gold with its amount.
			if (questRewards.rewardTypes[i] != RewardType.None) {
				if (questRewards.rewardTypes[i] == RewardType.Evolution) {
					EvolutionItemData evolutionItemData = DBManager.Instance.GetEvolutionItemData(questRewards.rewardIds[i]);
					chestHelper[i].SetupUi(evolutionItemData.name, evolutionItemData.atlasSpriteName);
				} else if (questRewards.rewardTypes[i] == RewardType.Monster) {
					JSONObject monsterData = DBManager.Instance.GetMonsterData(questRewards.rewardIds[i]);
					chestHelper[i].SetupUi(monsterData["name_" + Constants.Language].Str, DBManager.Instance.GetRarityItemSpriteName((int) monsterData["rarity"].Number));
				} else {
					chestHelper[i].SetupUi("Gold x " + questRewards.rewardAmount[i], "texture_icon_gold");
				}
			}
		}
	}
	
	/// <summary>
	/// Applies rewards to the local database: gold, exp, dropped eggs, evolution items and friend
	/// points (20 with a friend helper, 10 otherwise). Quest completion and mission progress are
	/// recorded only for non-event quests.
	/// </summary>
	protected void SaveData() {
		DBManager.Instance.AddGold(targetCoin);

		if (!BattlePersistentData.Instance.isEvent) {
			DBManager.Instance.AddToCompletedQuest(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId);
			DBManager.Instance.UpdateMission(BattlePersistentData.Instance.areaId, BattlePersistentData.Instance.questId);
		}
		DBManager.Instance.AddPlayerExp(addExp);
		
		if (BattlePersistentData.Instance.eggDroppedIds.Count > 0) {
			// monsterAdded holds what AddMonsters returns, or null when no eggs dropped.
			monsterAdded = DBManager.Instance.AddMonsters(BattlePersistentData.Instance.eggDroppedIds);
		} else {
			monsterAdded = null;
		}

		DBManager.Instance.AddEvolutionItemsAfterBattle(BattlePersistentData.Instance.evoDroppedIds, BattlePersistentData.Instance.evoDroppedAmount);

		if (FriendHelperData.Instance.isFriend) {
			DBManager.Instance.AddFriendPoints(20);
		} else {
			DBManager.Instance.AddFriendPoints(10);
		}
	}
	
	protected IEnumerator ShowReward() {
		// The panel appears after 0.75 s and the first chest after a further 0.95 s.
		yield return new WaitForSeconds(0.75f);
		rewardUI.SetActive(true);
		
		yield return new WaitForSeconds(0.95f);
		// Non-empty chests appear one second apart, and empty slots add no delay.
		for (int i = 0; i < rewardTypes.Count; i++) {
			if (rewardTypes[i] != RewardType.None) {
				chestHelper[i].gameObject.SetActive(true);
				yield return new WaitForSeconds(1.0f);
			}
		}
		
		// Reaching the end moves the stage to 1, so the next click hides the chests.
		currentUI++;
	}
	
	protected void HideReward() {
		rewardUI.SetActive(false);
		
		currentUI++;
		// The result coroutine runs on this component and moves the stage on again after its
		// delays.
		StartCoroutine(ShowResult());
	}
	
	protected IEnumerator ShowResult() {
		yield return new WaitForSeconds(0.75f);
		resultUI.SetActive(true);
		
		yield return new WaitForSeconds(0.95f);
		resultUI.SetActive(true);
		
		currentUI++;
	}
	
	public void ShowHelperView() {
		resultUI.SetActive(false);
		friendHelper.SetupHelperUi();
		helperUI.SetActive(true);
	}

	protected virtual IEnumerator QueueGoToMain() {
		ScreenFader.Instance.FadeOut();
		
		// The wait equals one fade duration, the inverse of the fader speed. For example, a speed
		// of 2 waits 0.5 s.
		yield return new WaitForSeconds(1.0f / ScreenFader.Instance.fadeSpeed);

		// Step 6 is recorded before the tutorial scene loads, so this branch is taken only once.
		if (LocalSaveManager.Instance.tutorialCompleted.Contains(5) && !LocalSaveManager.Instance.tutorialCompleted.Contains(6)) {
			LocalSaveManager.Instance.UpdateTutorialCompletion(6);
			SceneManager.Instance.LoadScene("TutorialMain");
		} else {
			SceneManager.Instance.LoadScene("Main");
		}
	}
	
	protected void UpdatePlayerDataSuccessCallback(string data) {
		DBManager.Instance.UpdatePlayerData(data);
	}

	/// <summary>
	/// A retry leaves for the main scene instead of resending the update.
	/// </summary>
	protected void RetryUpdateData(GameObject go) {
		GoToMain();
	}
	
	protected void UpdatePlayerDataFailedCallback(string error) {
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(RetryUpdateData);
	}
	
	public virtual void GoToMain() {
		friendHelper.gameObject.SetActive(false);
		StartCoroutine(QueueGoToMain());
	}
	
	public void OnClick() {
        Debug.Log("CLICK");
		switch (currentUI) {
			case 0:
				SkipRewardSequence();
				break;
			
			case 1:
				HideReward();
				break;
		}
	}
	
	public void SkipRewardSequence() {
		// Stops the reveal coroutine so it cannot show chests again or increment the stage after
		// the forced state is set.
		StopAllCoroutines();
		rewardUI.SetActive(true);
        SoundManager.Instance.Play(SFX.UIButtonClickPositive);
		for (int i = 0; i < rewardTypes.Count; i++) {
			if (rewardTypes[i] != RewardType.None) {
				chestHelper[i].gameObject.SetActive(true);
			}
		}
		// The stage is set directly because the stopped coroutine never reached its own increment.
		currentUI = 1;
	}
}
