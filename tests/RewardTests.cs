// The reward screen after a won battle (JOBS.md J12) and the resume of an interrupted battle (J6): the game's own
// battle, reward and load code through the scene table, against the stand-in server and a local save folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

[Collection("Engine")]
public class RewardTests
{
	// J11, J12: the win is posted to the server; the chests come one by one (a click shows the rest), then the result counts up (a click completes it) to
	// what the win added, then the helper's card offers a non-friend helper a friend request, and OK leaves for Main.
	[Fact]
	public void WonBattleShowsRewardsResultAndHelperCardThenMain()
	{
		Begin();
		int helper = CreatePlayer("Kai");
		int id = EnterBattle(0, helper);
		WinBattle();

		// The win posted the player: gold, exp, the helper's friend points, the eggs and the quest completed.
		BattlePersistentData data = BattlePersistentData.Instance;
		Assert.True(data.totalGold >= 100 * BattleScenes.CoinValue + 10 * BattleScenes.RedCoinValue);
		Assert.True(data.comboCount > 0);
		JSONObject player = ServerPlayer(id);
		Assert.Equal(2000 + data.totalGold, (int)player["gold"].Number);
		Assert.Equal(150 + 50, (int)player["experience"].Number);
		Assert.Equal(10, (int)player["friend_points"].Number);
		Assert.Equal(3 + data.eggDroppedIds.Count, player["ally_boxes"].Array.Length);
		Assert.Equal(0, (int)player["stages_completed"].Array[0].Obj["quest_completed"].Array[0].Number);

		QuestRewards rewards = BattlePersistentData.Instance.questRewards;
		int chests = rewards.rewardTypes.Count(t => t != RewardType.None);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("rewardUI/chest1"), 3f));
		Assert.True(chests < 2 || ActiveChests() == 1);
		TestHost.Click("Reward");
		Assert.Equal(chests, ActiveChests());
		Assert.Equal(1, RewardManager.Instance.currentUI);

		TestHost.Click("Reward");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("resultUI"), 2f));
		TestHost.Click("resultUI");
		RewardResultHelper result = RewardManager.Instance.resultHelper;
		int gold = BattlePersistentData.Instance.totalGold;
		Assert.Equal(gold.ToString(), result.coinLabel.text);
		Assert.Equal("50", result.expLabel.text);
		Assert.Equal(2000 + gold, DBManager.Instance.GetPlayerGold());

		TestHost.Click("resultUI");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("makeFriend"), 3f));
		Assert.Equal("Kai", RewardManager.Instance.friendHelper.friendButton.nameLabel.text);
		Assert.Equal("10/1000", RewardManager.Instance.friendHelper.makeFriendPalPointLabel.text);
		TestHost.Click("yesMakeFriendButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("invitationSent"), 5f));
		Assert.Equal(id, (int)ServerPlayer(helper)["friend_requests"].Array[0].Obj["id"].Number);

		TestHost.Click("invitationOkButton");
		Assert.True(TestHost.RunUntilScene("Main", 5f));
		Assert.Equal((2000 + gold).ToString(), UnityEngine.Object.FindObjectOfType<MainController>().gold.text);
	}

	// The chests follow the rolls slot by slot: a coins chest keeps its place in the ids too, so the chests after it
	// show their own items (before, the ids fell out of step and the screen failed to set up or showed another
	// item). An item pool entry counts its rolled amount. Leaving right after tutorial step 5 goes to
	// TutorialMain and records step 6.
	[Fact]
	public void ChestsShowTheirOwnRollsAndItemsCountTheRolledAmount()
	{
		Begin();
		Login(CreatePlayer("Rin"));
		BattlePersistentData data = BattlePersistentData.Instance;
		data.partyId = 0;
		data.isEvent = false;
		FriendHelperData.Instance.SetData(0, "Kai", 3, true, 1, 1, 0, 0, 0, 100);
		JSONArray pool = DBManager.Instance.GetQuestData(0, 0)["reward"].Obj["after_battle_reward_pool"].Obj["evolutions"].Array;
		for (int i = 0; i < pool.Length; i++)
			pool[i].Obj["amount"] = 3;

		// The rolls as the won battle makes them, the first whose coins chest comes before an item chest.
		QuestRewards rewards = new QuestRewards();
		int seed = 0;
		do {
			UnityEngine.Random.seed = seed++;
			data.SetBattleId(0, 0);
			data.totalGold = 0;
			rewards.GenerateAllRewards();
		} while (!(rewards.rewardTypes.IndexOf(RewardType.Gold) >= 0
			&& rewards.rewardTypes.LastIndexOf(RewardType.Evolution) > rewards.rewardTypes.IndexOf(RewardType.Gold)));
		Assert.Equal(3 * rewards.rewardTypes.Count(t => t == RewardType.Evolution), data.evoDroppedAmount.Sum());

		// The reward scene as the battle leaves it.
		data.questRewards = rewards;
		data.stalePlayerData = DBManager.Instance.GetPlayerData();
		SceneManager.Instance.LoadScene(BattleManager.rewardSceneName);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("rewardUI"), 5f));
		TestHost.Click("Reward");
		List<RewardChestHelper> chests = RewardManager.Instance.chestHelper;
		for (int i = 0, egg = 0; i < chests.Count; i++) {
			if (rewards.rewardTypes[i] == RewardType.Monster)
				Assert.Equal(DBManager.Instance.GetMonsterName(data.eggDroppedIds[egg++]), chests[i].itemName.text);
			else if (rewards.rewardTypes[i] == RewardType.Evolution)
				Assert.Contains(chests[i].itemName.text, data.evoDroppedIds.Select(e => DBManager.Instance.GetEvolutionItemData(e).name));
			else if (rewards.rewardTypes[i] == RewardType.Gold)
				Assert.Equal("Gold x " + rewards.rewardAmount[i], chests[i].itemName.text);
		}

		TestHost.Click("Reward");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("resultUI"), 2f));
		TestHost.Click("resultUI");
		Assert.Equal("x " + data.evoDroppedAmount[0], GameObject.Find("gridItems").transform.GetChild(0).Find("itemQuantity").GetComponent<UILabel>().text);

		LocalSaveManager.Instance.UpdateTutorialCompletion(5);
		TestHost.Click("resultUI");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("friendGetPalPoint"), 3f));
		TestHost.Click("friendOkButton");
		Assert.True(TestHost.RunUntilScene("TutorialMain", 5f));
		Assert.Contains(6, LocalSaveManager.Instance.tutorialCompleted);
	}

	// J6: after a player turn the battle is saved; the app quits, and the next launch offers to continue. Resume
	// loads the battle with the quest, the helper, the pawns and the end-of-battle drops it had; Forfeit drops it.
	[Fact]
	public void InterruptedBattleIsOfferedOnNextLaunchAndResumesOrIsForfeited()
	{
		Begin();
		EnterBattle(1, CreatePlayer("Kai"));
		PlayerPawn pawn = Shoot();
		pawn.transform.position = new Vector3(1f, 2f, 0f);
		pawn.ChangeDamageModifier(1.5f, 2);
		Stop(pawn);
		Assert.True(TestHost.RunUntil(() => BattleSnapShotManager.Instance.WasInBattle, 10f));
		EndOfBattleRewards drops = UnityEngine.Object.FindObjectOfType<EndOfBattleRewards>();
		string treasures = string.Join(",", drops.treasureList.Select(t => t.rewardType + " " + t.id));

		Quit();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowContinueBattle"), 30f));
		TestHost.Click("resumeButton");
		Assert.True(TestHost.RunUntilScene("Battle", 10f));
		Assert.True(TestHost.RunUntil(() => InputEvents.Instance != null && InputEvents.Instance.canMove, 30f));
		Assert.Equal(1, BattlePersistentData.Instance.questId);
		Assert.Equal(3, TurnManager.Instance.enemyPawns.Count);
		Assert.Equal("Kai", FriendHelperData.Instance.playerName);
		pawn = PlayerManager.Instance.playerPawns[0];
		Assert.Equal(new Vector3(1f, 2f, 0f), pawn.transform.position);
		Assert.Equal(1.5f, pawn.damageModifier, 2);
		drops = UnityEngine.Object.FindObjectOfType<EndOfBattleRewards>();
		Assert.Equal(150, drops.totalCoinDrop);
		Assert.Equal(treasures, string.Join(",", drops.treasureList.Select(t => t.rewardType + " " + t.id)));

		Quit();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowContinueBattle"), 30f));
		TestHost.Click("forfeitButton");
		Assert.False(BattleSnapShotManager.Instance.WasInBattle);
		Assert.True(TestHost.RunUntilScene("Main", 10f));
		// Nothing is offered on the launch after.
		Quit();
		Assert.True(TestHost.RunUntilScene("Main", 30f));
	}

	// J12: a win past the level's total (280 + 50 against level 2's 300) shows the level-up banner while the exp
	// counts up; the bar then spans level 3 (600). The server has the new level, exp and level 3's stamina cap.
	[Fact]
	public void WinPastTheLevelsTotalShowsTheLevelUp()
	{
		Begin();
		int id = EnterBattle(0, CreatePlayer("Kai"), 280);
		WinBattle();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("rewardUI/chest1"), 3f));
		TestHost.Click("Reward");
		TestHost.Click("Reward");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("resultUI/levelUpGO"), 10f));
		RewardResultHelper result = RewardManager.Instance.resultHelper;
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("resultUI/levelUpGO") && result.expLabel.text == "50", 10f));
		Assert.Equal("270", result.expToNextLevelLabel.text);

		JSONObject player = ServerPlayer(id);
		Assert.Equal(3, (int)player["level"].Number);
		Assert.Equal(330, (int)player["experience"].Number);
		Assert.Equal(32, (int)player["max_stamina_points"].Number);
	}

	// A quest whose reward pool leaves out the monsters key rolls its items and coins for every chest earned.
	[Fact]
	public void RewardPoolWithoutMonstersStillGivesItsRewards()
	{
		TestHost.Begin(StaticsWith("\"monsters\": [{\"monster_id\": 1, \"odds\": 0.5}, {\"monster_id\": 6, \"odds\": 0.5}],", ""));
		Assert.True(TestHost.RunUntilScene("Title"));
		EnterBattle(0, CreatePlayer("Kai"));
		WinBattle();
		QuestRewards rewards = BattlePersistentData.Instance.questRewards;
		Assert.Contains(rewards.rewardTypes[0], new[] { RewardType.Evolution, RewardType.Gold });
		Assert.DoesNotContain(RewardType.Monster, rewards.rewardTypes);
	}

	// A long frame (3 s) while the exp counts up (150 + 50) takes the exp to its target below level 2's 300, with no
	// level-up.
	[Fact]
	public void ALongFrameTakesTheExpToItsTargetWithoutALevelUp()
	{
		Begin();
		EnterBattle(0, CreatePlayer("Kai"));
		WinBattle();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("rewardUI/chest1"), 3f));
		TestHost.Click("Reward");
		TestHost.Click("Reward");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("resultUI"), 2f));
		for (int i = 0; i < 6; i++)
			EngineHost.Step(3f);
		RewardResultHelper result = RewardManager.Instance.resultHelper;
		Assert.Equal(200f, result.currentExp);
		Assert.Equal(300f, result.maxExpForCurrentLevel);
		Assert.Equal("100", result.expToNextLevelLabel.text);
	}

	// ---- Helpers ----

	static void Begin()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
	}

	// The player past the tutorial battle, loaded as the start does, on the map.
	static void Login(int id)
	{
		TestHost.RelaunchAs(id);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
	}

	// Area 0's quest as the map leaves it (party 0, the other player's monster 6 as a stranger's help), for a player
	// with that much exp (level 2 ends at 300).
	static int EnterBattle(int questId, int helper, int experience = 150)
	{
		int id = CreatePlayer("Rin");
		ServerPost("v1/players/" + id, "{\"experience\":" + experience + "}");
		Login(id);
		// The map fetches the helpers when a quest is picked.
		MapManager.Instance.GoToHelperSelection();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("helperGrid/00"), 10f));
		BattlePersistentData.Instance.SetBattleId(0, questId);
		BattlePersistentData.Instance.partyId = 0;
		BattlePersistentData.Instance.isEvent = false;
		FriendHelperData.Instance.SetData(helper, "Kai", 2, false, 6, 1, 0, 0, 0, 0);
		SceneManager.Instance.LoadScene("Battle");
		Assert.True(TestHost.RunUntilScene("Battle"));
		return id;
	}

	// The app quits and starts again (same save folder): the session's plain singletons start empty, as in a new
	// process.
	static void Quit()
	{
		foreach (Type type in new[] { typeof(BattlePersistentData), typeof(FriendHelperData) })
			type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		TestHost.Relaunch();
		TestHost.TapToStart();
	}

	static int ActiveChests()
	{
		return RewardManager.Instance.chestHelper.Count(c => c.gameObject.activeSelf);
	}
}
