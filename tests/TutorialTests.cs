// The tutorial (JOBS.md J20): from the battle explanation through the tutorial battle and its rewards to
// "TutorialContinue", both of its answers, and TutorialMain pointing at one step after another. A player is created
// on the stand-in server as TutorialManager creates one (the picked team and two fusion monsters), then loaded as
// the start does. Shots and hits in battle are what InputEvents and the physics would deliver (see BattleTests).
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

[Collection("Engine")]
public class TutorialTests
{
	// The tutorial battle (area 0, quest 0): tips before the rounds, after the first shot and at the win; winning
	// records step 1 and sends the results, then the tutorial rewards lead to TutorialContinue.
	[Fact]
	public void TutorialBattleWonRecordsStepOneThenRewardsThenContinue()
	{
		int id = EnterTutorial(false, 0);
		TestHost.Click("battleExplainationOk");
		Assert.True(TestHost.RunUntilScene(TutorialScenes.BattleScene));
		Assert.IsType<TutorialBattleManager>(BattleManager.Instance);
		Assert.Equal(TutorialScenes.HelperMonsterId, FriendHelperData.Instance.monsterId);

		// No shot before the shoot and pierce tips are dismissed.
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("shootTip"), 10f));
		TestHost.RunFor(3f);
		Assert.False(InputEvents.Instance.canMove);
		TestHost.Click("shootTip");
		TestHost.RunFor(1.5f);
		TestHost.Click("pierceTip");

		// The first shot leaves an enemy standing: the turn waits on the reactive skill tip.
		PlayerPawn pawn = Shoot();
		Hit(pawn, TurnManager.Instance.enemyPawns[0], 2);
		Stop(pawn);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("reactiveSkillTip"), 10f));
		TestHost.RunFor(3f);
		Assert.Equal(0, TurnManager.Instance.GetCurrentTurnCount());
		TestHost.Click("reactiveSkillTip");

		pawn = Shoot();
		foreach (EnemyPawn enemy in new List<EnemyPawn>(TurnManager.Instance.enemyPawns))
			Hit(pawn, enemy, 100);
		Stop(pawn);

		// Round 2: the pick-up tip brings an item, the boss tip the boss's turns.
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("pickupTip"), 20f));
		TestHost.Click("pickupTip");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("bossTip"), 10f));
		Assert.NotEmpty(BattleItemSpawnHelper.Instance.battleItemPickups);
		TestHost.Click("bossTip");
		pawn = Shoot();
		Hit(pawn, TurnManager.Instance.enemyPawns[0], 100);
		Stop(pawn);

		// The rewards drop only once the win tip is dismissed.
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("winTip"), 20f));
		TestHost.RunFor(8f);
		Assert.Equal(TutorialScenes.BattleScene, EngineHost.LoadedLevelName);
		Assert.DoesNotContain(1, LocalSaveManager.Instance.tutorialCompleted);
		TestHost.Click("winTip");
		Assert.True(TestHost.RunUntilScene(BattleManager.tutorialRewardSceneName, 20f));
		Assert.Contains(1, LocalSaveManager.Instance.tutorialCompleted);
		JSONObject player = JSONObject.Parse(TestHost.ServerGet("v1/players/" + id));
		Assert.Equal(50, (int)player["experience"].Number);
		Assert.Equal(2000 + BattlePersistentData.Instance.totalGold, (int)player["gold"].Number);

		// Two dialog lines, then the chests; a click shows the result, another leaves once the level-up dialog (the
		// result's collider is off until then) is dismissed.
		TestHost.RunFor(1f);
		TestHost.Click("dialogHelper");
		TestHost.Click("dialogHelper");
		Assert.True(TestHost.RunUntil(() => RewardManager.Instance.currentUI == 1, 15f));
		TestHost.Click("TutorialReward");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("resultUI"), 5f));
		TestHost.RunFor(5f);
		TestHost.Click("resultUI");
		TestHost.RunFor(2f);
		Assert.Equal(BattleManager.tutorialRewardSceneName, EngineHost.LoadedLevelName);
		TestHost.Click("dialogHelper");
		TestHost.Click("resultUI");
		Assert.True(TestHost.RunUntilScene("TutorialContinue", 10f));
	}

	// "TutorialContinue", as the tutorial rewards leave for it: two lines, then Yes goes on with the full tutorial in
	// TutorialMain; No says one more line and goes to Main.
	[Fact]
	public void ContinueYesLeadsToTutorialMainAndNoToMain()
	{
		EnterTutorial(false, 0);
		EngineHost.LoadScene("TutorialContinue");
		Press("dialogHelper");
		Assert.False(TestHost.IsActive("tutorialContinueSelection"));
		Press("dialogHelper");
		Press("continueYesButton");
		Assert.True(TestHost.RunUntilScene("TutorialMain", 10f));
		Assert.True(LocalSaveManager.Instance.isFullTutorial);
		Assert.NotNull(TutorialManager.Instance);
		Assert.IsType<TutorialMainController>(MainController.Instance);

		// Step 1 is still open: the next launch comes back to the battle explanation.
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("TutorialBattleExplaination"));
		EngineHost.LoadScene("TutorialContinue");
		Press("dialogHelper");
		Press("dialogHelper");
		Press("continueNoButton");
		Assert.False(TestHost.IsActive("tutorialContinueSelection"));
		TestHost.RunFor(3f);
		Assert.Equal("TutorialContinue", EngineHost.LoadedLevelName);
		Press("dialogHelper");
		Assert.True(TestHost.RunUntilScene("Main", 10f));
		Assert.False(LocalSaveManager.Instance.isFullTutorial);
	}

	// "Yes" at TutorialContinue, played on: TutorialMain points at the party tab; the party tab at team-up (step 2 once
	// its overlay opens), then fusion (base and material are the tutorial's boxes only; step 3 on the server's answer),
	// then evolution (step 4); back on the header, the arrow moves to the map, where area 1 leads to a quest (step 5
	// once the stamina is spent) and the battle.
	[Fact]
	public void TutorialMainStepsThroughEveryStepToMain()
	{
		int id = EnterTutorial(true, 0, 1);
		// The tutorial battle (area 0, quest 0) completed mission 1 before the one the mission step adds.
		DBManager.Instance.UpdateMission(0, 0);
		TestHost.ServerPost("v1/players", "{\"nickname\":\"Kai\",\"ally_boxes\":[{\"id\":-1,\"monster_id\":11,\"current_level\":3}]}");
		Assert.Equal("TutorialMain", EngineHost.LoadedLevelName);
		TutorialMainController main = (TutorialMainController)MainController.Instance;
		Assert.True(TestHost.RunUntil(() => Arrow(main) && main.partyCollider.enabled, 5f));
		Assert.Equal(9, main.partyCollider.GetComponent<UIPanel>().depth);
		// The other tabs' colliders are off: a click on one is dropped.
		TestHost.Click("toggleSummon");
		Assert.False(GameObject.Find("toggleSummon").GetComponent<UIToggle>().value);
		Press("toggleParty");
		Assert.False(Arrow(main));
		Assert.True(TestHost.RunUntilScene("TutorialParty", 10f));
		Assert.True(TestHost.RunUntil(() => Arrow(main) && TutorialPartyManager.Instance.teamUpButtonCollider.enabled, 5f));
		Assert.False(TutorialPartyManager.Instance.fusionButtonCollider.enabled);

		Press("btnTeamUp");
		Assert.Contains(2, LocalSaveManager.Instance.tutorialCompleted);
		Press("teamUpCloseButton");
		Assert.True(TestHost.RunUntil(() => TutorialPartyManager.Instance.fusionButtonCollider.enabled, 5f));
		Press("btnFusion");
		Press("dialogHelper");
		Press("dialogHelper");
		Assert.True(TestHost.IsActive("arrowToBase"));
		int[] boxIds = BoxIds();
		Drop(boxIds[TutorialScenes.TutorialFusionMaterial], "fusionBase");
		Assert.True(TestHost.IsActive("arrowToBase"));
		Drop(boxIds[TutorialScenes.TutorialFusionBase], "fusionBase");
		Press("dialogHelper");
		Assert.True(TestHost.IsActive("arrowToMaterial"));
		Drop(boxIds[TutorialScenes.TutorialFusionMaterial], "fusionMaterial1");
		Press("dialogHelper");
		Assert.True(Arrow(main));
		Press("fuseButton");
		Assert.True(TestHost.RunUntil(() => LocalSaveManager.Instance.tutorialCompleted.Contains(3), 10f));
		Assert.Equal(4, ServerPlayer(id)["ally_boxes"].Array.Length);
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 10f));
		for (int i = 0; i < 4; i++)
			Press("dialogHelper");
		Press("fusionBackButton");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("Tutorial Fusion Overlay") && TutorialPartyManager.Instance.evolutionButtonCollider.enabled, 5f));

		Press("btnEvolution");
		Press("dialogHelper");
		Press("dialogHelper");
		Drop(boxIds[TutorialScenes.TutorialEvolution], "evolutionBase");
		Press("dialogHelper");
		Press("dialogHelper");
		Press("evolveButton");
		Assert.True(TestHost.RunUntil(() => LocalSaveManager.Instance.tutorialCompleted.Contains(4), 10f));
		Assert.Equal(7, (int)ServerPlayer(id)["ally_boxes"].Array[0].Obj["monster_id"].Number);
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 10f));
		Press("dialogHelper");
		Press("dialogHelper");
		Press("evolutionBackButton");
		Assert.True(TestHost.RunUntil(() => Arrow(main) && main.mapCollider.enabled, 5f));

		// Only area 1 takes a click on the map.
		Press("toggleMap");
		Assert.True(TestHost.RunUntilScene("TutorialMap", 10f));
		Press("dialogHelper");
		Press("dialogHelper");
		Assert.True(Arrow(main));
		MapManager.Instance.AreaClicked(0);
		TestHost.RunFor(1f);
		Assert.False(TestHost.IsActive("questGrid/00"));
		Press("area1");
		Assert.False(Arrow(main));
		Press("questGrid/00");
		Press("dialogHelper");
		Press("helperGrid/00");
		Press("startBattle");
		Assert.True(TestHost.RunUntilScene("Battle", 20f));
		Assert.Contains(5, LocalSaveManager.Instance.tutorialCompleted);

		// Back from the quest's rewards (step 6), TutorialMain opens the mission step over the map tab: its dialog,
		// the mission tab's completed mission 0 claimed on the server (step 7), then the summon tab ends the tutorial
		// (step 8) and TutorialMain leaves for Main.
		WinBattle();
		Press("Reward");
		Press("Reward");
		Press("resultUI");
		Press("resultUI");
		Press("noMakeFriendButton");
		Assert.True(TestHost.RunUntilScene("TutorialMap", 20f));
		Assert.Contains(6, LocalSaveManager.Instance.tutorialCompleted);
		main = Assert.IsType<TutorialMainController>(MainController.Instance);
		Press("dialogHelper");
		Press("dialogHelper");
		Assert.True(TestHost.RunUntil(() => Arrow(main) && main.missionCollider.enabled, 5f));
		Press("toggleMission");
		Assert.True(TestHost.RunUntilScene("TutorialMission", 10f));
		Press("dialogHelper");
		Assert.True(Arrow(main));
		Press("missionCompletedButton(Clone)");
		Press("acceptButton");
		Assert.True(TestHost.RunUntil(() => LocalSaveManager.Instance.tutorialCompleted.Contains(7), 10f));
		Assert.Equal(11, (int)ServerPlayer(id)["magic_stones"].Number);
		for (int i = 0; i < 3; i++)
			Press("dialogHelper");
		Assert.True(TestHost.RunUntil(() => Arrow(main) && main.summonCollider.enabled, 5f));
		Press("toggleSummon");
		Assert.False(Arrow(main));
		Assert.Contains(8, LocalSaveManager.Instance.tutorialCompleted);
		Assert.True(TestHost.RunUntilScene("Main", 10f));
	}

	// TutorialMain opened with no TutorialManager (as on a resume): the manager's scene, added in Awake, comes after
	// Start, and the first open step is pointed at once it is there.
	[Fact]
	public void TutorialMainWithoutItsManagerWaitsForIt()
	{
		EnterTutorial(false, 0, 1);
		Assert.True(TutorialManager.Instance == null);
		LocalSaveManager.Instance.isFullTutorial = true;
		EngineHost.LoadScene("TutorialMain");
		Assert.True(TestHost.RunUntil(() => MainController.Instance is TutorialMainController main && main.partyCollider.enabled, 5f));
	}

	// ---- Helpers ----

	// TutorialMainController's arrow shows.
	static bool Arrow(TutorialMainController main)
	{
		return main.arrowTransform.gameObject.activeSelf;
	}

	// The box ids in the player's box order.
	static int[] BoxIds()
	{
		JSONArray boxes = DBManager.Instance.GetPlayerData()["ally_boxes"].Array;
		var ids = new List<int>();
		for (int i = 0; i < boxes.Length; i++)
			ids.Add((int)boxes[i].Obj["id"].Number);
		return ids.ToArray();
	}

	// A click on the named object once it shows and input is on.
	static void Press(string name)
	{
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive(name) && Program.InputEnabled(), 10f), name + " never became clickable");
		TestHost.Click(name);
	}

	// A player as TutorialManager creates one (the water team, then two fusion monsters), with the given tutorial
	// steps done, loaded as the start does: LoadPlayerData sends him on.
	static int EnterTutorial(bool fullTutorial, params int[] steps)
	{
		TestHost.Begin();
		string box = "{\"id\":-1,\"monster_id\":M,\"current_level\":1,\"current_exp\":0,\"extra_hp\":0,\"extra_attack\":0,\"extra_speed\":0,\"extra_luck\":0,\"is_lock\":false}";
		var boxes = new List<string>();
		foreach (int monster in new[] { 6, 28, 7, 37, 37 })
			boxes.Add(box.Replace("M", monster.ToString()));
		string body = "{\"nickname\":\"Rin\",\"gold\":2000,\"magic_stones\":10,\"stamina_points\":30,\"max_stamina_points\":30,\"max_friend_points\":1000,"
			+ "\"stamina_time_stamp\":\"" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "\",\"ally_boxes\":[" + string.Join(",", boxes) + "]}";
		int id = (int)JSONObject.Parse(TestHost.ServerPost("v1/players", body))["id"].Number;
		Assert.True(TestHost.RunUntilScene("Title"));
		LocalSaveManager.Instance.SavePlayerId(id);
		foreach (int step in steps)
			LocalSaveManager.Instance.UpdateTutorialCompletion(step);
		LocalSaveManager.Instance.isFullTutorial = fullTutorial;
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("LoadPlayerData"));
		Assert.True(TestHost.RunUntil(() => EngineHost.LoadedLevelName != "LoadPlayerData", 20f));
		TestHost.RunFor(1f);
		return id;
	}
}
