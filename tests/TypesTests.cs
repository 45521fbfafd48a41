using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// PlayerGrowthCalculator over DBManager's player level table, DmgMultiplier's lists as BasePawn applies them,
// and SaveDataTags as LocalSaveManager writes and reads the local data version.
public class TypesTests : IDisposable
{
	class RecordingPawn : BasePawn
	{
		public int damageTaken;
		public override void ApplyDamage(int damage) { damageTaken = damage; }
		public override void PlayHitAnimation() { }
	}

	public TypesTests()
	{
		EngineHost.Reset();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = null;
	}

	static string Statics()
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "statics.json"));
	}

	static DBManager LoadStatics()
	{
		DBManager db = new GameObject("DBManager").AddComponent<DBManager>();
		db.SetupStaticData(Statics());
		return db;
	}

	[Fact]
	public void PlayerLevelFromTotalExpFollowsTheLevelTableUpToItsLastRow()
	{
		DBManager db = LoadStatics();
		int endOfLevel1 = (int)db.GetPlayerExpToNext(1);
		int endOfLevel2 = (int)db.GetPlayerExpToNext(2);
		int topLevel = Boomlagoon.JSON.JSONObject.Parse(Statics())["player_levels"].Array.Length;

		Assert.Equal(1f, PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP(0));
		Assert.Equal(2f, PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP(endOfLevel1));
		Assert.Equal(2.5f, PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP(endOfLevel1 + (endOfLevel2 - endOfLevel1) / 2), 2);
		Assert.Equal(topLevel, PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP(int.MaxValue));
	}

	[Fact]
	public void RaceAndElementMultipliersApplyOnlyToAMatchingTarget()
	{
		RecordingPawn pawn = new GameObject("Pawn").AddComponent<RecordingPawn>();
		pawn.race = Races.Dragon;
		pawn.pawnElement = Elements.Fire;
		List<DmgMultiplier.RaceClass> races = new List<DmgMultiplier.RaceClass> { new DmgMultiplier.RaceClass { race = Races.Dragon, multiplier = 2f } };
		List<DmgMultiplier.ElementClass> elements = new List<DmgMultiplier.ElementClass> { new DmgMultiplier.ElementClass { element = Elements.Fire, multiplier = 1.5f } };

		// Water on Fire: 100 * 2 (race) * 1.25 (weakness) * 1.5 (element skill); without the lists only the weakness.
		pawn.ApplyDamage(100, Elements.Water, 1d, races, elements);
		Assert.Equal(375, pawn.damageTaken);
		pawn.ApplyDamage(100, Elements.Water);
		Assert.Equal(125, pawn.damageTaken);

		pawn.race = Races.Beast;
		pawn.pawnElement = Elements.Water;
		// Neither list matches; Water on Water is neutral.
		pawn.ApplyDamage(100, Elements.Water, 1d, races, elements);
		Assert.Equal(100, pawn.damageTaken);
	}

	[Fact]
	public void OutdatedLocalDataVersionIsUpdatedWhereItIsRead()
	{
		EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("types-tests").FullName;
		LoadStatics();
		new GameObject("FirstRun").AddComponent<LocalSaveManager>();
		ES2.Save<float>(0f, SaveDataTags.saveFileName + SaveDataTags.localDataVersion);

		UnityEngine.Object.DestroyImmediate(LocalSaveManager.Instance.gameObject);
		new GameObject("NextRun").AddComponent<LocalSaveManager>();

		Assert.Equal(0.01f, ES2.Load<float>(SaveDataTags.saveFileName + SaveDataTags.localDataVersion));
	}
}
