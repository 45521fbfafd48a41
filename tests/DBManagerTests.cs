/*
 * Tests DBManager's summon draw against the statics.json copied beside the test binary. The
 * constructor resets the engine host, points persistent data at a fresh temp folder and loads the
 * tables into a new DBManager. The test then samples draws, and EditStatics reloads altered tables
 * into that same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// DBManager's summon draw over the shipped static tables: no job test reaches its odds.
public class DBManagerTests : IDisposable
{
	DBManager db;

	public DBManagerTests()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("dbmanager-tests").FullName;
		db = new GameObject("DBManager").AddComponent<DBManager>();
		db.SetupStaticData(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json")));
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

	[Fact]
	public void SummonDrawFollowsTheRunningTotalOfTheOdds()
	{
		// A fixed seed makes the 4000 draws repeatable, so the tolerance band cannot flake between
		// runs.
		UnityEngine.Random.seed = 1;
		Dictionary<int, int> tierOf = new Dictionary<int, int>();
		JSONObject statics = JSONObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json")));
		JSONArray odds = statics["summon_data"].Array[0].Obj["odds"].Array;
		// Maps each monster id to its tier in the first summon entry; an id listed in two tiers
		// keeps the later tier.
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
			// Draws for "special" are only accepted as id 5 or 25.
			s["summon_data"].Array[2].Obj["events"].Array[0].Obj["chances_for_event"] = 1;
		});
		for (int i = 0; i < 50; i++)
		{
			Assert.Equal(4, (int)db.GetSummonMonster("rare")["id"].Number);
			Assert.Contains((int)db.GetSummonMonster("special")["id"].Number, new[] { 5, 25 });
		}
	}
}
