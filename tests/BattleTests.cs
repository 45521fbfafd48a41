// The battle (JOBS.md J11, J12): a quest entered from BattlePersistentData as the map leaves it, played through the
// game's own turn, damage and reward code, against the stand-in server. Shots are what InputEvents sends on release;
// hits are the contacts the physics would deliver (OnCollisionEnter / OnTriggerEnter on the attack colliders).
using System;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

[Collection("Engine")]
public class BattleTests
{
	// Allies shoot in party order, one turn each, and the enemy turn comes between; a turn lasts until the shot
	// ally has stopped.
	[Fact]
	public void AlliesTakeTurnsInPartyOrderWithEnemyTurnsBetween()
	{
		EnterBattle();
		List<PlayerPawn> party = TurnManager.Instance.GetAllPlayerPawns();

		for (int turn = 0; turn < 5; turn++) {
			PlayerPawn pawn = Shoot();
			// The enemies' attacks (countdown 2) tick once per enemy turn and fire at 0, which restarts them.
			foreach (EnemyPawn enemy in TurnManager.Instance.enemyPawns)
				Assert.Equal(turn % 2 == 0 ? 2 : 1, enemy.attackHandler.attacks[0].attackInfo.countdownToActive);
			Assert.Same(party[turn % party.Count], pawn);
			Assert.Equal(turn, TurnManager.Instance.GetCurrentTurnCount());
			Assert.True(TurnManager.Instance.IsPlayerPawnTurn(pawn));

			// Still moving: no enemy turn yet.
			TestHost.RunFor(3f);
			Assert.Equal(turn, TurnManager.Instance.GetCurrentTurnCount());
			Assert.False(InputEvents.Instance.canMove);
			Stop(pawn);
		}

		Assert.True(TestHost.Logged("Enemy turn 3"));
		Assert.Equal(2, TurnManager.Instance.enemyPawns.Count);
	}

	// At 0 HP (an enemy bullet of 100000 damage) the revive window opens; a revive costs a magic stone (also on
	// the server) and restores the HP. Without stones the player is sent to the stone shop's prompt, and giving up
	// loses the battle.
	[Fact]
	public void ReviveNeedsAMagicStoneAndGivingUpLoses()
	{
		string statics = StaticsWith("\"attack_damage\": 50,", "\"attack_damage\": 100000,");
		int id = EnterBattle(statics);

		HitByEnemyBullet();
		Assert.Equal(0, PlayerHealth.Instance.playerHealth);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("revivePlayerPanel"), 10f));

		TestHost.Click("reviveYesButton");
		Assert.Equal(9, DBManager.Instance.GetMagicStoneAmount());
		Assert.Equal(PlayerHealth.Instance.maxPlayerHealth, PlayerHealth.Instance.playerHealth);
		Assert.True(TestHost.RunUntil(() => (int)JSONObject.Parse(TestHost.ServerGet("v1/players/" + id))["magic_stones"].Number == 9, 10f));

		// The battle goes on until the party is down again, now without stones.
		HitByEnemyBullet();
		DBManager.Instance.AddMagicStone(-DBManager.Instance.GetMagicStoneAmount());
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("revivePlayerPanel"), 10f));
		TestHost.Click("reviveYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("insufficientStonePanel"), 5f));
		Assert.Equal(0, PlayerHealth.Instance.playerHealth);

		// Buying stones there fails (billing answers unpaid): the result says so over the revive window.
		TestHost.RunFor(1.5f);
		TestHost.Click("insufficientStoneYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("purchaseMagicStone_3"), 5f));
		TestHost.Click("purchaseMagicStone_3");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("purchasedPanel") && TestHost.IsActive("revivePlayerPanel"), 5f));
		TestHost.RunFor(1f);
		TestHost.Click("purchasedOkButton");
		TestHost.Click("reviveYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("insufficientStonePanel"), 5f));

		TestHost.Click("insufficientStoneNoButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("revivePlayerPanel"), 5f));
		TestHost.Click("reviveNoButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("confirmGiveUpYesButton"), 5f));
		TestHost.Click("confirmGiveUpYesButton");
		Assert.True(BattleManager.Instance.IsBattleLost());
		Assert.True(TestHost.RunUntilScene("Main"));
		System.IO.File.Delete(statics);
	}

	// The helper (monster 1 at level 1, as the party's first ally) takes its monster's level, not its player's, and its
	// extra HP and speed, not its extra attack, as speed. A skill pressed before it is charged stays off.
	[Fact]
	public void HelperTakesItsMonstersLevelAndExtrasAndAnUnchargedSkillStaysOff()
	{
		EnterBattle(null, 30, 50, 40);
		Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
		List<PlayerPawn> pawns = TurnManager.Instance.GetAllPlayerPawns();
		Assert.Equal(pawns[0].health + 50, pawns[3].health);
		Assert.Equal(pawns[0].initialVelocity, pawns[3].initialVelocity);
		Assert.Equal(pawns[0].reactiveSkillDamage, pawns[3].reactiveSkillDamage);

		TestHost.Click("skillButton1");
		Assert.False(pawns[0].isActiveSkillActivated);

		// A speed pickup (0.5) that appears on the field makes the ally that touches it half as fast again, and is gone.
		PlayerPawn pawn = Shoot();
		while (UnityEngine.Object.FindObjectOfType<BattleItemPickupSpeed>() == null)
			BattleItemSpawnHelper.Instance.ForceSpawnItem();
		float speed = pawn.rigidbody.velocity.magnitude;
		Program.HitOnField("item", Array.FindIndex(UnityEngine.Object.FindObjectsOfType<BattleItemPickup>(), item => item is BattleItemPickupSpeed) + 1);
		Assert.Equal(1.5f * speed, pawn.rigidbody.velocity.magnitude, 3);
		Assert.Null(UnityEngine.Object.FindObjectOfType<BattleItemPickupSpeed>());
	}

	// Quest 0's boss (its second round): a touch on its weak point takes three times what a touch on its body takes.
	[Fact]
	public void BossWeakPointTakesThreeTimesTheHit()
	{
		EnterBattle();
		PlayerPawn pawn = Shoot();
		foreach (EnemyPawn enemy in new List<EnemyPawn>(TurnManager.Instance.enemyPawns))
			TestHost.Hit(pawn, enemy, 100);
		Stop(pawn);
		Assert.True(TestHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<EnemyWeaknessPawn>() != null && InputEvents.Instance.canMove, 30f));

		pawn = Shoot();
		EnemyPawn boss = TurnManager.Instance.enemyPawns[0];
		int health = boss.health;
		Program.Touch(pawn, boss.gameObject);
		int hit = health - boss.health;
		health = boss.health;
		Program.HitOnField("weakness", 1);
		Assert.InRange(health - boss.health, 3 * hit - 2, 3 * hit + 2);
	}

	// Monster 6's Power Up (countdown 8, one tick per player turn) is charged on its third turn: its button arms it,
	// the shot hits half as hard again as its first shot did, and after the turn the skill is spent and restarts.
	[Fact]
	public void ChargedActiveSkillFromItsButtonRaisesTheShotsDamageAndRestarts()
	{
		EnterBattle();
		PlayerPawn pawn = TurnManager.Instance.GetAllPlayerPawns()[1];
		EnemyPawn enemy = null;
		int damage = 0;
		for (int turn = 0; turn < 9; turn++) {
			PlayerPawn shot = Shoot();
			if (turn == 1) {
				enemy = TurnManager.Instance.enemyPawns[0];
				damage = enemy.health;
				Program.Touch(shot, enemy.gameObject);
				damage -= enemy.health;
			}
			Stop(shot);
		}
		Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
		Assert.Equal(0, pawn.activeSkill.countdownToActive);
		TestHost.Click("skillButton2");
		Assert.True(pawn.isActiveSkillActivated && TestHost.IsActive("skillButton2/skillActivated"));
		Assert.Equal(1.5f, pawn.damageModifier);

		// The cut-in holds the launch back for 2 s.
		Assert.Same(pawn, Shoot());
		TestHost.RunFor(2.5f);
		int health = enemy.health;
		Program.Touch(pawn, enemy.gameObject);
		Assert.InRange(health - enemy.health, 1.5 * damage - 1, 1.5 * damage + 1);
		Stop(pawn);
		Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
		Assert.False(pawn.isActiveSkillActivated || TestHost.IsActive("skillButton2/skillActivated"));
		Assert.Equal(1f, pawn.damageModifier);
		Assert.Equal(pawn.activeSkill.maxCountdownToActive - 1, pawn.activeSkill.countdownToActive);
	}

	// Monster 1 as a Normal monster with Strike (countdown 2): the Normal skill, which has no effect of its element,
	// is used up; the enemy the ally touches is inside the strike's helper too, and the strike lands after the hit.
	[Fact]
	public void NormalStrikeLandsOnTheEnemyTheAllyTouches()
	{
		EnterBattle(StaticsWith("\"name_zh_hant\": \"Ember Pup\",\n\t\t\t\"rarity\": 1,\n\t\t\t\"element\": \"Fire\"",
			"\"name_zh_hant\": \"Ember Pup\",\n\t\t\t\"rarity\": 1,\n\t\t\t\"element\": \"Normal\"", "\"active_skill_id\": 1,", "\"active_skill_id\": 2,",
			"\"active_skill_countdown\": 8,", "\"active_skill_countdown\": 2,"));
		List<PlayerPawn> party = TurnManager.Instance.GetAllPlayerPawns();
		for (int turn = 0; turn < 4; turn++)
			Stop(Shoot());

		Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
		TestHost.Click("skillButton1");
		Assert.Same(party[0], Shoot());
		TestHost.RunFor(2.5f);
		EnemyPawn enemy = TurnManager.Instance.enemyPawns[0];
		Hit(party[0], enemy, 1);
		int health = enemy.health;
		TestHost.RunFor(0.5f);
		Assert.True(enemy.health < health);
		Stop(party[0]);
		Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
		Assert.False(party[0].strikeActiveSkillHelper.gameObject.activeSelf);
	}

	// On a device whose locale writes 1,5 an enemy's size of "1.5" still reads 1.5.
	[Fact]
	public void EnemySizeReadsTheSameInAnyLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			EnterBattle(StaticsWith("\"attacks\": [{\"attack_id\": 1,", "\"size\": \"1.5\", \"attacks\": [{\"attack_id\": 1,"));
			Assert.True(TestHost.RunUntil(() => InputEvents.Instance.canMove, 30f));
			Assert.Equal(2, TurnManager.Instance.enemyPawns.Count);
			foreach (EnemyPawn enemy in TurnManager.Instance.enemyPawns)
				Assert.Equal(1.5f, enemy.transform.localScale.x);
		}
		finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	// ---- Helpers ----

	// A player whose party 0 is monsters 1, 6 and 11 (bounce, penetrate, bounce), loaded as the start does, then the
	// quest picked as the map leaves it: area 0, quest 0, party 0, the stand-in helper (monster 1 at level 1, of a
	// player at playerLevel).
	static int EnterBattle(string statics = null, int playerLevel = 1, int extraHp = 0, int extraAttack = 0)
	{
		TestHost.Begin(statics);
		int id = TestHost.CreatePlayer("Rin");
		Assert.True(TestHost.RunUntilScene("Title"));
		TestHost.RelaunchAs(id);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));

		BattlePersistentData.Instance.SetBattleId(0, 0);
		BattlePersistentData.Instance.partyId = 0;
		BattlePersistentData.Instance.isEvent = false;
		FriendHelperData.Instance.SetData(0, "Helper", playerLevel, false, 1, 1, extraHp, extraAttack, 0, 0);
		SceneManager.Instance.LoadScene("Battle");
		Assert.True(TestHost.RunUntilScene("Battle"));
		return id;
	}

	// The drag slows the ally below the dead zone and PlayerPawn stops it.
	static void Stop(PlayerPawn pawn)
	{
		TestHost.Stop(pawn);
		Assert.Equal(Vector3.zero, pawn.rigidbody.velocity);
	}

	// Allies shoot and stop until the enemies fire; their first bullet reaches the first ally.
	static void HitByEnemyBullet()
	{
		Assert.True(TestHost.RunUntil(() => {
			if (InputEvents.Instance.canMove)
				Stop(Shoot());
			return UnityEngine.Object.FindObjectsOfType<BaseBullet>().Length > 0;
		}, 60f));
		Assert.True(Program.Bullet(true, 1));
	}
}
