using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// DBManager over the shipped static tables and a small player: box ids, sort orders, the summon draw, fusion,
// evolution and transmutation, stamina, missions and the version check.
public class DBManagerTests : IDisposable
{
	// Box 11: Fire r1 (monster 1) lv 5; box 12: Water r5 (10) lv 1; box 13: Plant r3 (13) lv 10; box 14: Light r2 (37)
	// lv 1 with 100 extra luck. Obtained: 11 oldest, then 13, 12, 14 newest.
	const string Player = """
		{"id": 7, "nickname": "Tester", "level": 1, "experience": 0, "experience_to_level_up": 100,
		 "stamina_points": 10, "max_stamina_points": 30, "stamina_time_stamp": "STAMP",
		 "gold": 5000, "magic_stones": 10, "friend_points": 0, "max_friend_points": 1000, "ally_box_capacity": 50,
		 "ally_boxes": [
			{"id": 11, "monster_id": 1, "current_level": 5, "current_exp": 60, "extra_hp": 0, "extra_attack": 0, "extra_speed": 0, "extra_luck": 0, "obtained_timestamp": "20240101000000000", "is_lock": false},
			{"id": 12, "monster_id": 10, "current_level": 1, "current_exp": 0, "extra_hp": 0, "extra_attack": 0, "extra_speed": 0, "extra_luck": 0, "obtained_timestamp": "20240103000000000", "is_lock": false},
			{"id": 13, "monster_id": 13, "current_level": 10, "current_exp": 900, "extra_hp": 0, "extra_attack": 0, "extra_speed": 0, "extra_luck": 0, "obtained_timestamp": "20240102000000000", "is_lock": false},
			{"id": 14, "monster_id": 37, "current_level": 1, "current_exp": 0, "extra_hp": 5, "extra_attack": 6, "extra_speed": 0.5, "extra_luck": 100, "obtained_timestamp": "20240104000000000", "is_lock": false}],
		 "parties": [{"id": 1, "player_id": 7, "monster_box_id": [11, 12, 13]}],
		 "owned_evolution_items": [{"id": 1, "amount": 5, "player_id": 7, "evolution_item_id": 1}, {"id": 2, "amount": 0, "player_id": 7, "evolution_item_id": 6}],
		 "mission": {"id": 7, "activated": [1, 2], "completed": [0], "claimed": []},
		 "stages_completed": [], "friends": [], "friend_requests": [], "messages": []}
		""";

	DBManager db;

	public DBManagerTests()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("dbmanager-tests").FullName;
		db = new GameObject("DBManager").AddComponent<DBManager>();
		new GameObject("LocalSaveManager").AddComponent<LocalSaveManager>();
		db.SetupStaticData(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json")));
		db.UpdatePlayerData(Player.Replace("STAMP", db.GetFormattedTimeStamp()));
		db.UpdateBoxId();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	void EditStatics(Action<JSONObject> edit)
	{
		JSONObject statics = JSONObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json")));
		edit(statics);
		db.SetupStaticData(statics.ToString());
	}

	static int[] Ids(List<SortIntAllyBoxData> list)
	{
		return list.Select(s => s.id).ToArray();
	}

	[Fact]
	public void VersionCheckPassesOnlyForTheClientsVersion()
	{
		Assert.True(db.CheckClientServerGameVersion());

		EditStatics(s => s["game_version"] = "1.1.5");
		Assert.False(db.CheckClientServerGameVersion());
	}

	[Fact]
	public void BoxIdsAreServerIdsMappedToListPositions()
	{
		Assert.Equal(2, db.GetAllyBoxListIndexFromBoxId(13));
		Assert.Equal(2, db.GetUpdatedBoxId(13));
		Assert.Equal(13, db.GetMonsterIdFromBoxId(13));
		Assert.Equal(10, db.GetMonsterLevel(13));
		Assert.Equal(new List<int> { 11, 12, 13, 14 }, db.GetAllAllyIds());
		Assert.True(db.IsMonsterPartOfAnyParty(12));
		Assert.False(db.IsMonsterPartOfAnyParty(14));

		// The server removed box 12 and added box 20: ids keep their monsters, positions follow the list.
		JSONObject answer = JSONObject.Parse(Player.Replace("STAMP", db.GetFormattedTimeStamp()));
		JSONArray boxes = new JSONArray();
		foreach (int i in new[] { 0, 2, 3 })
			boxes.Add(answer["ally_boxes"].Array[i]);
		JSONObject added = new JSONObject(boxes[0].Obj);
		added["id"] = 20;
		added["monster_id"] = 25;
		boxes.Add(added);
		answer["ally_boxes"] = boxes;
		db.UpdatePlayerData(answer.ToString());

		Assert.Equal(25, (int)db.GetServerAddedSummonMonster()["id"].Number);
		db.UpdateBoxId();
		Assert.Equal(1, db.GetUpdatedBoxId(13));
		Assert.Equal(3, db.GetAllyBoxListIndexFromBoxId(20));
		Assert.Equal(Constants.defaultId, db.GetAllyBoxListIndexFromBoxId(12));
		Assert.Equal(0, db.GetMonsterIdFromBoxId(12));
	}

	[Fact]
	public void SortOrdersPutTheHighestValueFirstAndTheNewestFirstOnTies()
	{
		new GameObject("LocalSaveManager").AddComponent<LocalSaveManager>();
		LocalSaveManager.Instance.LockAllyBox(11);

		Assert.Equal(new[] { 14, 12, 13, 11 }, Ids(db.GetMonsterBoxIdsSortByObtained()));
		Assert.Equal(new[] { 11, 14, 12, 13 }, Ids(db.GetMonsterBoxIdsSortByFavourite()));
		Assert.Equal(new[] { 13, 11, 14, 12 }, Ids(db.GetMonsterBoxIdsSortByLv()));
		Assert.Equal(new[] { 12, 13, 14, 11 }, Ids(db.GetMonsterBoxIdsSortByRarity()));
		Assert.Equal(new[] { 11, 12, 13, 14 }, Ids(db.GetMonsterBoxIdsSortByElement()));
		Assert.Equal(new[] { 14, 12, 13, 11 }, Ids(db.GetMonsterBoxIdsSortByLuk()));
		Assert.Equal(new[] { 13, 12, 11, 14 }, Ids(db.GetMonsterBoxIdsSortByHp()));
		Assert.Equal(new[] { 13, 12, 11, 14 }, Ids(db.GetMonsterBoxIdsSortByAtk()));
		Assert.Equal(new[] { 12, 13, 11, 14 }, Ids(db.GetMonsterBoxIdsSortBySpd()));
		Assert.Equal(1361, db.GetHealthFromBoxId(13));
		Assert.Equal(new[] { 1361, 1320, 566, 405 }, db.GetMonsterBoxIdsSortByHp().Select(s => s.sortData).ToArray());
	}

	[Fact]
	public void SummonDrawFollowsTheRunningTotalOfTheOdds()
	{
		UnityEngine.Random.seed = 1;
		Dictionary<int, int> tierOf = new Dictionary<int, int>();
		JSONObject statics = JSONObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json")));
		JSONArray odds = statics["summon_data"].Array[0].Obj["odds"].Array;
		for (int tier = 0; tier < odds.Length; tier++)
			for (int i = 0; i < odds[tier].Obj["list_monster_id"].Array.Length; i++)
				tierOf[(int)odds[tier].Obj["list_monster_id"].Array[i].Number] = tier;

		int[] counts = new int[odds.Length];
		for (int i = 0; i < 4000; i++)
			counts[tierOf[(int)db.GetSummonMonster()["id"].Number]]++;
		for (int tier = 0; tier < odds.Length; tier++)
			Assert.InRange(counts[tier] / 4000f, odds[tier].Obj["chances"].Number - 0.03, odds[tier].Obj["chances"].Number + 0.03);

		// A tier with no chance is never drawn; chances that never reach the roll leave the last tier; an event
		// roll that always hits draws from the event list.
		EditStatics(s =>
		{
			JSONArray rare = JSONObject.Parse("""{"a": [{"chances": 0, "list_monster_id": [3]}, {"chances": 0, "list_monster_id": [4]}]}""")["a"].Array;
			s["summon_data"].Array[1].Obj["odds"] = rare;
			s["summon_data"].Array[2].Obj["events"].Array[0].Obj["chances_for_event"] = 1;
		});
		for (int i = 0; i < 50; i++)
		{
			Assert.Equal(4, (int)db.GetSummonMonster("rare")["id"].Number);
			Assert.Contains((int)db.GetSummonMonster("special")["id"].Number, new[] { 5, 25 });
		}
	}

	[Fact]
	public void FusionMaterialGivesExpByLevelAndElementAndCostsByBaseLevel()
	{
		// Base box 11 (Fire, lv 5). Material 13: Plant lv 10, fusion_exp 300 each level.
		Dictionary<string, double> plant = db.GetMonsterFusionMaterialData(11, 13);
		Assert.Equal(3000, plant["fusion_exp"]);
		Assert.Equal(500, plant["price"]);
		Assert.Equal(0, plant["extra_luck"]);

		// Material 14 carries its extras; a base of the same element (Light 37 on Light 37) gets 1.5x exp and a luck.
		Dictionary<string, double> extras = db.GetMonsterFusionMaterialData(11, 14);
		Assert.Equal(1000, extras["fusion_exp"]);
		Assert.Equal(new[] { 5d, 6d, 0.5d, 100d }, new[] { extras["extra_hp"], extras["extra_attack"], extras["extra_speed"], extras["extra_luck"] });
		Assert.Equal(1500, db.GetMonsterFusionMaterialData(14, 14)["fusion_exp"]);
		Assert.Equal(101, db.GetMonsterFusionMaterialData(14, 14)["extra_luck"]);

		// Box 11 (rarity 1, lv 5 of 10, 60 exp): the level follows the growth curve and stops at the max level.
		JSONObject fused = db.GetFusionedMonsterData(11, MonsterGrowthCalculator.getTotalEXPToNextLevel(6, 1) - 60, 1, 2, 0.25, 3).Obj;
		Assert.Equal(7, (int)fused["current_level"].Number);
		Assert.Equal(11, (int)fused["id"].Number);
		Assert.Equal(new[] { 1d, 2d, 0.25d, 3d }, new[] { fused["extra_hp"].Number, fused["extra_attack"].Number, fused["extra_speed"].Number, fused["extra_luck"].Number });
		Assert.Equal(10, (int)db.GetFusionedMonsterData(11, 100000, 0, 0, 0, 0).Obj["current_level"].Number);
		Assert.Equal(5, db.GetMonsterLevel(11));

		EditStatics(s => s["fusion"].Obj["success_odds"] = JSONObject.Parse("""{"a": [{"type": "Normal", "chances": 0}, {"type": "Big", "chances": 0}, {"type": "Super", "chances": 1}]}""")["a"].Array);
		Assert.Equal(FusionSuccessType.Super, db.getFusionSuccessType());
	}

	[Fact]
	public void EvolutionAndTransmutation()
	{
		MonsterEvolutionData evolution = db.GetMonsterEvolutionData(11);
		Assert.Equal(1, evolution.baseData.id);
		Assert.Equal(5, evolution.baseData.level);
		Assert.Equal(2, evolution.evolvedData.id);
		Assert.Equal(1, evolution.evoItemData.Single().id);
		Assert.Equal(2, evolution.evoItemData.Single().amount);
		Assert.Null(db.GetMonsterEvolutionData(14));

		JSONObject evolved = db.GetEvolvedMonster(11).Obj;
		Assert.Equal(new[] { 11d, 2d, 1d, 0d }, new[] { evolved["id"].Number, evolved["monster_id"].Number, evolved["current_level"].Number, evolved["current_exp"].Number });

		// Item 6 is made from three of item 1 (5 owned); item 1 is made from nothing.
		Assert.True(db.CanEvolutionItemBeTransmute(6));
		Assert.False(db.CanEvolutionItemBeTransmuteFromOther(1));
		JSONArray after = db.GetEvolutionItemTransmutated(6).Array;
		Assert.Equal(2, (int)after[0].Obj["amount"].Number);
		Assert.Equal(1, (int)after[1].Obj["amount"].Number);
		Assert.Equal(5, db.GetEvolutionItemAmount(1));

		db.AddEvolutionItemsAfterBattle(new List<int> { 1, 2 }, new List<int> { -3, 4 });
		Assert.False(db.CanEvolutionItemBeTransmute(6));
		Assert.Equal(4, db.GetEvolutionItemAmount(2));
		Assert.Equal(2, db.GetEvolutionItemIdListIndex()[2]);
	}

	[Fact]
	public void StaminaCostAndRecovery()
	{
		Assert.Equal(3, db.GetStaminaCost(0, 0));
		Assert.Equal(8, db.GetStaminaCost(1, 2));

		// 10 of 30, last point 10 minutes ago: three points come back and the time stamp moves on by 3 x 180 s.
		db.GetPlayerData()["stamina_time_stamp"] = db.GetFormattedTimeStamp(DateTime.Now.AddMinutes(-10));
		Assert.InRange(db.GetStaminaTimeStampInterval().TotalSeconds, 599, 601);
		db.AddStamina((int)(db.GetStaminaTimeStampInterval().TotalSeconds / Constants.staminaCooldown));
		Assert.Equal(13, db.GetStaminaAmount());
		Assert.InRange(db.GetStaminaTimeStampInterval().TotalSeconds, 59, 61);

		// Reaching the maximum, or spending from it, restarts the time stamp.
		db.AddStamina(100);
		Assert.True(db.IsStaminaFull());
		Assert.Equal(30, db.GetStaminaAmount());
		db.GetPlayerData()["stamina_time_stamp"] = db.GetFormattedTimeStamp(DateTime.Now.AddMinutes(-10));
		db.AddStamina(-db.GetStaminaCost(0, 0));
		Assert.Equal(27, db.GetStaminaAmount());
		Assert.InRange(db.GetStaminaTimeStampInterval().TotalSeconds, 0, 1);
	}

	[Fact]
	public void ClaimingAMissionMovesItToClaimedAndAnswersTheRecord()
	{
		db.UpdateMission(0, 0);
		Assert.True(db.IsMissionCompleted(1));
		Assert.False(db.IsMissionActivated(1));

		JSONObject record = new JSONObject(db.ClaimMission(0));
		Assert.Equal(new[] { 0d }, Enumerable.Range(0, record["claimed"].Array.Length).Select(i => record["claimed"].Array[i].Number));
		Assert.Equal(new[] { 1d }, Enumerable.Range(0, record["completed"].Array.Length).Select(i => record["completed"].Array[i].Number));
		Assert.Equal(7, (int)record["id"].Number);
		Assert.True(db.IsMissionClaimed(0));

		// A claimed mission is not completed again.
		db.AddCompletedMission(0);
		Assert.False(db.IsMissionCompleted(0));
	}
}
