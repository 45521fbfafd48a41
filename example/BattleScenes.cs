// The battle's part of the scene table (DESIGN.md "Scenes"): the "Battle" scene with its managers, the party's four
// pawns (three party monsters and the helper), the prefabs that ItemPoolManager pools (enemies, bullets, effects,
// drops) and the UI the battle code touches; then the reward scenes. Their names are not in the code:
// BattleManager.MoveToRewardScene's path loads "Reward" (or "TutorialReward" after the tutorial battle), the names
// this table gives them. Objects whose fields point at a pawn are wired here, so no placeholder pawn is made.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

/// <summary>
/// Builds the battle and reward scenes in code, object by object; Battle runs its sub-builders in a
/// fixed order and hands the damage-number and item-spawn managers it made to Pools, which fills
/// their fields.
/// </summary>
public static class BattleScenes
{
	// Inspector values: what one coin / red coin picked up after the win is worth.
	public static int CoinValue = 10;
	/// <summary>
	/// Both values are read when Pools builds the coin prefabs, so a change reaches only battles
	/// built after it; with the defaults a Coin drop carries 10 and a RedCoin 50.
	/// </summary>
	public static int RedCoinValue = 50;

	// Where the party's pawns stand before the first shot.
	static readonly Vector3[] PawnPositions = { new Vector3(-1.5f, -3f, 0f), new Vector3(-0.5f, -3.5f, 0f), new Vector3(0.5f, -3.5f, 0f), new Vector3(1.5f, -3f, 0f) };

	/// <summary>
	/// Each name is parsed into the Elements enum for the wall-damage lasers, so it must match a
	/// member exactly or Enum.Parse throws; the eight entries also give the eight OffensiveWallHit
	/// prefabs.
	/// </summary>
	static readonly string[] Elements = { "Fire", "Water", "Plant", "Light", "Darkness", "Normal", "Neutral", "None" };

	/// <summary>
	/// The two reward scene names are read from BattleManager, so the names registered here and the
	/// names that code loads stay the same.
	/// </summary>
	public static void Register()
	{
		// Registers the plain manager types; the returned pair is dropped, since this scene only
		// needs the objects to exist.
		EngineHost.RegisterScene("Battle", () => Battle<BattleManager, TurnManager>());
		EngineHost.RegisterScene(BattleManager.rewardSceneName, Reward);
		EngineHost.RegisterScene(BattleManager.tutorialRewardSceneName, TutorialReward);
	}

	// ---- Battle ----

	// The battle scene with managers of types TManager and TTurns (the tutorial battle uses its own); answers the
	// battle manager and the turn manager.
	internal static KeyValuePair<TManager, TTurns> Battle<TManager, TTurns>() where TManager : BattleManager where TTurns : TurnManager
	{
		// The UI camera comes before any other object; the main camera is tagged MainCamera so
		// Camera.main finds it, and sits at z -10 in front of the z 0 plane where every pawn, wall
		// and grid is placed.
		Scenes.UiCamera(null);
		GameObject camera = Root("Main Camera");
		camera.AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);

		// Everything that registers with the TurnManager in Awake/OnEnable comes after it.
		TTurns turns = Root("TurnManager").AddComponent<TTurns>();
		// These managers each get a root of their own and no fields set here.
		Root("AttackInfoManager").AddComponent<AttackInfoManager>();
		// The damage-number and item-spawn managers are kept because Pools later fills their
		// prefab and spawn-name fields.
		BattleHUDDamageManager damageNumbers = Root("BattleHUDDamageManager").AddComponent<BattleHUDDamageManager>();
		Root("NGUIHitEffectManager").AddComponent<NGUIHitEffectManager>();
		Root("UIBossHealthManager").AddComponent<UIBossHealthManager>();
		Root("RewardParticleHelper").AddComponent<RewardParticleHelper>();
		BattleItemSpawnHelper itemSpawner = Root("BattleItemSpawnHelper").AddComponent<BattleItemSpawnHelper>();
		Root("BackgroundLoader").AddComponent<BackgroundLoader>();
		Root("UISkillDescriptionHelper").AddComponent<UISkillDescriptionHelper>();
		Root("GetMagicStones").AddComponent<GetMagicStones>();

		GameObject turnEffects = Root("TurnEffectHelper");
		TurnEffectHelper turnEffectHelper = turnEffects.AddComponent<TurnEffectHelper>();
		// Both turn banners are made with false, so they start hidden.
		turnEffectHelper.nextTurnGO = Animated(turnEffects, "nextTurn", false);
		turnEffectHelper.enemyTurnGO = Animated(turnEffects, "enemyTurn", false);

		// Pools needs the two managers made above, so it cannot move before them.
		Walls();
		InputEventsObject();
		Pools(damageNumbers, itemSpawner);
		Party();
		TManager manager = BattleManagerObject<TManager>();
		LoseWindows();
		return new KeyValuePair<TManager, TTurns>(manager, turns);
	}

	static T BattleManagerObject<T>() where T : BattleManager
	{
		GameObject root = Root("BattleManager");
		// AddComponent<T> gives a BattleManager subclass exactly the same children and fields.
		T manager = root.AddComponent<T>();

		GameObject grid = Child(root, "enemyGrid");
		// The grid sits at y 2.5, in the upper half of the field the walls bound (y -5 to 5),
		// while the pawns stand at y -3 and -3.5.
		grid.transform.position = new Vector3(0f, 2.5f, 0f);
		// Set writes the manager field named by the string, so a renamed field must be renamed
		// here too.
		Set(manager, "enemyGrid", grid.AddComponent<EnemyGrid>());
		Set(manager, "wallAnim", Animated(root, "wallAnim", true).AddComponent<WallAnimation>());
		Set(manager, "bgScroll", Animated(root, "bgScroll", true).AddComponent<BackgroundScroll>());
		// The boss warning and victory objects start hidden.
		Set(manager, "bossWarningSign", Child(root, "bossWarningSign", false));
		Set(manager, "victoryGO", Child(root, "victory", false));
		Set(manager, "endOfBattleRewards", Child(root, "endOfBattleRewards").AddComponent<EndOfBattleRewards>());

		GameObject combo = Child(root, "comboCounter");
		ComboCounter counter = combo.AddComponent<ComboCounter>();
		counter.comboGO = Animated(combo, "combo", false);
		// The combo label is a child of the hidden combo object, so it shows only when that object
		// does.
		counter.comboText = Child(counter.comboGO, "comboText").AddComponent<UILabel>();
		Set(manager, "comboCounter", counter);
		return manager;
	}

	// Four walls (tag Barrier) around the field, for the wall-damage attack.
	static void Walls()
	{
		// The walls list keeps the loop's order: top, bottom, left, right.
		GameObject root = Root("WallManager");
		WallManager manager = root.AddComponent<WallManager>();
		var walls = new List<WallStatus>();
		// Each row holds one wall's end points: top (y 5) and bottom (y -5) run from x -3 to 3,
		// left (x -3) and right (x 3) from y -5 to 5, so the field is 6 wide and 10 tall.
		Vector3[,] edges = { { new Vector3(-3f, 5f, 0f), new Vector3(3f, 5f, 0f) }, { new Vector3(-3f, -5f, 0f), new Vector3(3f, -5f, 0f) },
			{ new Vector3(-3f, -5f, 0f), new Vector3(-3f, 5f, 0f) }, { new Vector3(3f, -5f, 0f), new Vector3(3f, 5f, 0f) } };
		for (int i = 0; i < 4; i++) {
			// Names run wall1 to wall4, matching the rows above.
			GameObject wall = Child(root, "wall" + (i + 1));
			wall.tag = "Barrier";
			wall.AddComponent<BoxCollider>();
			WallStatus status = wall.AddComponent<WallStatus>();
			// A new Edge per wall, so no two walls share one.
			var edge = new Edge();
			edge.p1 = edges[i, 0];
			edge.p2 = edges[i, 1];
			Set(status, "wallEdge", edge);
			walls.Add(status);
		}
		Set(manager, "walls", walls);
	}

	static void InputEventsObject()
	{
		GameObject root = Root("InputEvents");
		InputEvents input = root.AddComponent<InputEvents>();
		// The aiming arrow starts hidden, with its SpriteRenderer on the same object.
		input.arrow = Child(root, "arrow", false);
		input.arrowRenderer = input.arrow.AddComponent<SpriteRenderer>();
		input.shotPrediction = Child(root, "shotPrediction").AddComponent<ShotPrediction>();
		// The LineRenderer goes on the shotPrediction object itself, not on a child.
		input.shotPrediction.lineRenderer = input.shotPrediction.gameObject.AddComponent<LineRenderer>();
	}

	// The party: three monsters of the chosen party and the helper, each with its skill button.
	static void Party()
	{
		// The skill-activated effects ActiveSkillHandler instantiates, one per element.
		GameObject prefabs = Root("SkillEffectPrefabs");
		// The holder is inactive, so its children stay out of play and serve only as templates.
		prefabs.SetActive(false);
		var skillEffects = new List<GameObject>();
		// Only the five coloured elements get an effect, in this order; Normal, Neutral and None
		// get none.
		foreach (string element in new[] { "Fire", "Water", "Plant", "Light", "Darkness" })
			skillEffects.Add(Child(prefabs, "SkillActivate(" + element + ")"));

		GameObject root = Root("PlayerManager");
		PlayerManager manager = root.AddComponent<PlayerManager>();
		// One health object for the whole party, on a child of PlayerManager.
		manager.playerHealth = Child(root, "playerHealth").AddComponent<PlayerHealth>();
		manager.playerPawns = new List<PlayerPawn>();
		manager.activeSkillButtonHelper = new List<UIActiveSkillHelper>();

		// Four positions give PlayerPawn1 to PlayerPawn4 and skillButton1 to skillButton4; index i
		// of playerPawns and of activeSkillButtonHelper holds a matching pawn and button.
		for (int i = 0; i < PawnPositions.Length; i++) {
			PlayerPawn pawn = Pawn("PlayerPawn" + (i + 1), PawnPositions[i]);
			// Every pawn gets the same list object, so a change to one pawn's list shows on all
			// four.
			pawn.activeSkill.activePE = skillEffects;
			UIActiveSkillHelper button = SkillButton(root, "skillButton" + (i + 1), pawn);
			// Pawn and button point at each other: SkillButton sets the button's side, this line
			// the pawn's.
			pawn.activeSkillUi = button;
			manager.playerPawns.Add(pawn);
			manager.activeSkillButtonHelper.Add(button);
		}
	}

	static PlayerPawn Pawn(string name, Vector3 position)
	{
		// Pawns are roots, not children of PlayerManager, which reaches them only through its
		// list.
		GameObject go = Root(name);
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("Player");
		go.transform.position = position;
		// Pawns use 3D physics (SphereCollider, Rigidbody), unlike the drops, which get
		// Rigidbody2D.
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<DmgMultiplier>();
		PlayerPawn pawn = go.AddComponent<PlayerPawn>();
		pawn.spriteRenderer = go.AddComponent<SpriteRenderer>();
		pawn.anim = go.AddComponent<Animation>();

		// Trigger and collider attacks are separate children, each with its own SphereCollider and
		// an owner link back to the pawn.
		pawn.attackTrigger = Child(go, "attackTrigger").AddComponent<PlayerTriggerAttack>();
		pawn.attackTrigger.gameObject.AddComponent<SphereCollider>();
		pawn.attackTrigger.owner = pawn;
		pawn.attackCollider = Child(go, "attackCollider").AddComponent<PlayerColliderAttack>();
		pawn.attackCollider.gameObject.AddComponent<SphereCollider>();
		pawn.attackCollider.owner = pawn;

		pawn.reactiveSkill = go.AddComponent<ReactiveSkill>();
		// The reactive attack is the party's: its bullets take its tag and layer.
		pawn.reactiveSkill.reactiveAttack = Child(go, "reactiveAttack").AddComponent<BaseAttack>();
		pawn.reactiveSkill.reactiveAttack.gameObject.tag = "Player";
		// This copies go.layer, so the layer assignment above must stay before it.
		pawn.reactiveSkill.reactiveAttack.gameObject.layer = go.layer;

		// Handler and skill both sit on the pawn's own object and both point back to the pawn.
		pawn.activeSkill = go.AddComponent<ActiveSkillHandler>();
		pawn.activeSkill.owner = pawn;
		pawn.activeSkill.activeSkill = go.AddComponent<BaseActiveSkill>();
		pawn.activeSkill.activeSkill.owner = pawn;
		pawn.passiveSkill = go.AddComponent<PassiveSkillHandler>();

		// The chain-blow, heal and strike helpers start hidden, each with its own sphere collider;
		// only the heal helper gets an owner here.
		pawn.chainBlowActiveSkillHelper = Child(go, "chainBlow", false).AddComponent<ChainBlowHelper>();
		pawn.chainBlowActiveSkillHelper.gameObject.AddComponent<SphereCollider>();
		pawn.healActiveSkillHelper = Child(go, "heal", false).AddComponent<HealPlayerHelper>();
		pawn.healActiveSkillHelper.gameObject.AddComponent<SphereCollider>();
		pawn.healActiveSkillHelper.owner = pawn;
		pawn.strikeActiveSkillHelper = Child(go, "strike", false).AddComponent<StrikeHelper>();
		pawn.strikeActiveSkillHelper.gameObject.AddComponent<SphereCollider>();
		pawn.propertiesAffector = Child(go, "propertiesAffector", false).AddComponent<PawnPropertiesAffector>();

		// The field animation is read off the shown "field" child that Animated makes.
		pawn.fieldAnim = Animated(go, "field", true).GetComponent<Animation>();
		pawn.onReleasedAtkPE = Child(go, "onReleasedAtkPE", false);
		pawn.onPickupItemPE = Child(go, "onPickupItemPE", false);
		return pawn;
	}

	// The skill button; PlayerPawn looks for an "Animation" child under its fully-charged image.
	static UIActiveSkillHelper SkillButton(GameObject parent, string name, PlayerPawn pawn)
	{
		GameObject go = Child(parent, name);
		UIActiveSkillHelper button = go.AddComponent<UIActiveSkillHelper>();
		button.pawn = pawn;
		button.uiTexture = go.AddComponent<UITexture>();
		button.uiButton = go.AddComponent<UIButton>();
		button.fullyChargeGO = Child(go, "fullyCharge", false);
		// The result is not stored; the child's name is the only link to it.
		Animated(button.fullyChargeGO, "Animation", true);
		button.skillChargeAnimGO = Child(go, "skillChargeAnim", false);
		button.skillActivatedGO = Child(go, "skillActivated", false);
		return button;
	}

	// LoseHelper's windows: revive (yes costs a stone), no stones, give up, purchase result.
	static void LoseWindows()
	{
		// Each window starts hidden and gets its buttons wired straight to LoseHelper methods.
		GameObject root = Root("LoseHelper");
		LoseHelper lose = root.AddComponent<LoseHelper>();
		lose.revivePlayerPanel = Window(root, "revivePlayerPanel", false);
		Button(lose.revivePlayerPanel.gameObject, "reviveYesButton", lose.RevivePlayerYesButtonPressed);
		Button(lose.revivePlayerPanel.gameObject, "reviveNoButton", lose.RevivePlayerNoButtonPressed);
		lose.insufficientStonePanel = Window(root, "insufficientStonePanel", false);
		Button(lose.insufficientStonePanel.gameObject, "insufficientStoneYesButton", lose.InsufficientStoneYesButtonPressed);
		Button(lose.insufficientStonePanel.gameObject, "insufficientStoneNoButton", lose.InsufficientStoneNoButtonPressed);
		lose.confirmNotContinue = Window(root, "confirmNotContinue", false);
		Button(lose.confirmNotContinue.gameObject, "confirmGiveUpYesButton", lose.ConfirmYesButtonPressed);
		Button(lose.confirmNotContinue.gameObject, "confirmGiveUpNoButton", lose.ConfirmNoButtonPressed);
		lose.purchasedPanel = Window(root, "purchasedPanel", false);
		// The purchase-status handler sits on the purchased panel's own object.
		lose.purchasedPanel.gameObject.AddComponent<PurchaseStatusHandler>();
		Button(lose.purchasedPanel.gameObject, "purchasedOkButton", lose.PurchaseOkButtonPressed);
		lose.loadMagicStoneOverlay = Child(root, "loadMagicStoneOverlay").AddComponent<LoadOverlayScene>();
		// Only the scene name is set here; the overlay object itself is a shown child of
		// LoseHelper.
		lose.loadMagicStoneOverlay.overlaySceneName = "ShopMagicStone";
	}

	// ---- ItemPoolManager's prefabs ----

	static void Pools(BattleHUDDamageManager damageNumbers, BattleItemSpawnHelper itemSpawner)
	{
		GameObject root = Root("ItemPoolManager");
		// Every Pool call below appends to this manager's pooledObject list; each number is that
		// prefab's initial pool size.
		ItemPoolManager pools = root.AddComponent<ItemPoolManager>();
		GameObject prefabs = Root("Prefabs");
		// The inactive holder keeps every template below from running until it is copied.
		prefabs.SetActive(false);

		// Pawns.
		EnemyPawn enemy = EnemyPawnPrefab(prefabs);
		Pool(pools, "EnemyPawn", enemy.gameObject, 5);
		// The standalone weakness prefab's owner is the enemy template made just above.
		Pool(pools, "EnemyWeaknessPawn", Weakness(prefabs, "EnemyWeaknessPawn", enemy), 2);
		GameObject neutralShield = Prefab(prefabs, "NeutralShieldPawn", "Shield", typeof(BoxCollider), typeof(SpriteRenderer));
		neutralShield.AddComponent<NeutralShieldPawn>();
		Pool(pools, "NeutralShieldPawn", neutralShield, 2);
		GameObject wallShield = Prefab(prefabs, "WallDamageShieldPawn", "Shield", typeof(BoxCollider), typeof(SpriteRenderer));
		// The wall shield's countdown is a one-entry list (countdown1), against five on an enemy.
		Set(wallShield.AddComponent<WallDamageShieldPawn>(), "enemyCountdown", TextMeshes(wallShield, 1));
		Pool(pools, "WallDamageShieldPawn", wallShield, 1);

		// Bullets (attacks.bullet_name).
		Pool(pools, "ProjectileBullet", Bullet<ProjectileBullet>(prefabs, "ProjectileBullet", typeof(Rigidbody)), 10);
		Pool(pools, "LaserBullet", Bullet<LaserBullet>(prefabs, "LaserBullet", typeof(Animation)), 4);
		Pool(pools, "ExplosiveBullet", Bullet<ExplosiveBullet>(prefabs, "ExplosiveBullet"), 4);
		Pool(pools, "LockOnBullet", Bullet<LockOnBullet>(prefabs, "LockOnBullet"), 4);
		Pool(pools, "StrikeBullet", Bullet<StrikeBullet>(prefabs, "StrikeBullet"), 4);
		// One laser child per element: for "Fire" the child laserFire, holding a LineRenderer and
		// a hidden hitEffect, is mapped to Elements.Fire.
		GameObject wallBullet = Bullet<WallDamageBullet>(prefabs, "WallDamageBullet");
		var containers = new List<ElementBulletContainer>();
		foreach (string element in Elements) {
			GameObject laser = Child(wallBullet, "laser" + element);
			laser.AddComponent<LineRenderer>();
			Child(laser, "hitEffect", false);
			containers.Add(new ElementBulletContainer { bulletElement = (Elements)Enum.Parse(typeof(Elements), element), bulletGO = laser });
		}
		// The container list follows the Elements table's order.
		wallBullet.GetComponent<WallDamageBullet>().elementBulletContainer = containers;
		Pool(pools, "WallDamageBullet", wallBullet, 1);
		// Tagged Player, like the party's reactive attacks.
		GameObject attackSource = Prefab(prefabs, "AttackSource", "Player");
		attackSource.AddComponent<AutonomousAttack>();
		Pool(pools, "AttackSource", attackSource, 1);

		// Effects.
		foreach (string effect in new[] { "Hit_Bounce", "Hit_Penetrate", "Hit_Wall", "Hit_SkillHit", "Hit_Weakness", "MonsterDeath",
			"BossDie_Explosion", "Item_Buff_Unit", "SpiritSeal", "CurArrow", "Effect_ShieldBreakBlue", "Effect_ShieldBreakRed" })
			Pool(pools, effect, Prefab(prefabs, effect, "Untagged"), 2);
		// Gives OffensiveWallHit(Fire) through OffensiveWallHit(None), one of each.
		foreach (string element in Elements)
			Pool(pools, "OffensiveWallHit(" + element + ")", Prefab(prefabs, "OffensiveWallHit(" + element + ")", "Untagged"), 1);
		foreach (string size in new[] { "(S)", "(M)", "(L)" }) {
			// Three sizes, GravityField(S), (M) and (L), each with a SlowFieldParticleHelper.
			GameObject field = Prefab(prefabs, "GravityField" + size, "Untagged");
			field.AddComponent<SlowFieldParticleHelper>();
			Pool(pools, "GravityField" + size, field, 1);
		}

		// Drops.
		GameObject monsterDrop = Prefab(prefabs, "Item_dropFromMonster", "Untagged");
		// The monster drop's sprite is on a child named sprite, not on the drop itself.
		Set(monsterDrop.AddComponent<MonsterDropItem>(), "spriteItem", Child(monsterDrop, "sprite").AddComponent<SpriteRenderer>());
		Pool(pools, "Item_dropFromMonster", monsterDrop, 2);
		// Coin and RedCoin differ only in amount and pool size; the magic stone counts 1.
		Pool(pools, "Coin", Drop<RewardDrop>(prefabs, "Coin", RewardType.Gold, CoinValue), 10);
		Pool(pools, "RedCoin", Drop<RewardDrop>(prefabs, "RedCoin", RewardType.Gold, RedCoinValue), 4);
		Pool(pools, "MagicStone", Drop<RewardDrop>(prefabs, "MagicStone", RewardType.MagicStone, 1), 1);
		// Drop returns a GameObject, so the chest's component is fetched back with GetComponent to
		// fill its two named fields.
		GameObject chest = Drop<ChestRewardDrop>(prefabs, "BattleTreasureChest", RewardType.Evolution, 1);
		Set(chest.GetComponent<ChestRewardDrop>(), "animation", chest.AddComponent<Animation>());
		Set(chest.GetComponent<ChestRewardDrop>(), "spriteItem", Child(chest, "item").AddComponent<SpriteRenderer>());
		Pool(pools, "BattleTreasureChest", chest, 4);

		// The pickups BattleItemSpawnHelper spawns, one of each kind (Item_Attack, Item_Health, ...), each growing every
		// two turns.
		itemSpawner.itemNameToSpawn = new List<string>();
		foreach (Type type in new[] { typeof(BattleItemPickupAttack), typeof(BattleItemPickupHealth), typeof(BattleItemPickupNavigator),
			typeof(BattleItemPickupSkillCountdownReduction), typeof(BattleItemPickupSpeed) }) {
			// The name is the type name without its 16-letter prefix: BattleItemPickupHealth gives
			// Item_Health.
			string name = "Item_" + type.Name.Substring("BattleItemPickup".Length);
			GameObject item = Prefab(prefabs, name, "Untagged", typeof(SphereCollider));
			// AddComponent(Type) returns a Component, so each listed type must derive from
			// BattleItemPickup or the cast throws.
			BattleItemPickup pickup = (BattleItemPickup)item.AddComponent(type);
			Set(pickup, "sprite", item.AddComponent<SpriteRenderer>());
			// The sprite is a blank 1 by 1 texture with its pivot at the centre and 100 pixels per
			// unit.
			pickup.spritesToTransform.Add(Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f));
			pickup.turnToTransform = new List<int> { 2, 2 };
			Pool(pools, name, item, 2);
			// Spawn names equal the pool names, in the order Attack, Health, Navigator,
			// SkillCountdownReduction, Speed.
			itemSpawner.itemNameToSpawn.Add(name);
		}

		// The damage numbers of BattleHUDDamageManager.
		GameObject damageNumber = Prefab(prefabs, "DamageHUD", "Untagged");
		damageNumber.AddComponent<BattleDamageHelper>();
		// The damage-number template goes to BattleHUDDamageManager, not to the item pools.
		Set(damageNumbers, "DamageHUDPrefab", damageNumber);
	}

	static EnemyPawn EnemyPawnPrefab(GameObject prefabs)
	{
		// Enemies are tagged Enemy; the sprite and animation that Prefab adds are read back below.
		GameObject go = Prefab(prefabs, "EnemyPawn", "Enemy", typeof(BoxCollider), typeof(SpriteRenderer), typeof(Animation));
		// Enemy attacks run on the pawn's own object: their tag tells enemy bullets from the party's.
		AttackHandler attacks = go.AddComponent<AttackHandler>();
		EnemyPawn pawn = go.AddComponent<EnemyPawn>();
		pawn.attackHandler = attacks;
		pawn.spriteRenderer = go.GetComponent<SpriteRenderer>();
		pawn.anim = go.GetComponent<Animation>();
		// Each enemy holds its own hidden weakness child pointing back at it.
		pawn.weakness = Weakness(go, "weakness", pawn).GetComponent<EnemyWeaknessPawn>();
		pawn.enemyHealthTransform = Child(go, "health").transform;
		pawn.enemyHealthBackground = Child(go, "healthBackground").transform;
		// Five countdown TextMeshes, countdown1 to countdown5.
		pawn.enemyCountdown = TextMeshes(go, 5);
		GameObject slowField = Child(go, "slowField", false);
		// The slow field starts hidden and carries the SlowField tag.
		slowField.tag = "SlowField";
		Set(slowField.AddComponent<SlowFieldAffector>(), "collider", slowField.GetComponent<SphereCollider>());
		Set(pawn, "slowFieldAffector", slowField.GetComponent<SlowFieldAffector>());
		return pawn;
	}

	static GameObject Weakness(GameObject parent, string name, EnemyPawn owner)
	{
		// Both callers get the Weakness tag, a sphere collider and a sprite, and the object starts
		// inactive whatever its parent.
		GameObject go = Prefab(parent, name, "Weakness", typeof(SphereCollider), typeof(SpriteRenderer));
		go.AddComponent<EnemyWeaknessPawn>().owner = owner;
		go.SetActive(false);
		return go;
	}

	static List<TextMesh> TextMeshes(GameObject parent, int count)
	{
		var list = new List<TextMesh>();
		// A count of 0 gives an empty list; names start at countdown1.
		for (int i = 0; i < count; i++)
			list.Add(Child(parent, "countdown" + (i + 1)).AddComponent<TextMesh>());
		return list;
	}

	static GameObject Bullet<T>(GameObject prefabs, string name, params Type[] extra) where T : BaseBullet
	{
		// Prefab adds the extra components first, then the collider and the bullet script follow.
		GameObject go = Prefab(prefabs, name, "Untagged", extra);
		go.AddComponent<SphereCollider>();
		go.AddComponent<T>();
		return go;
	}

	static GameObject Drop<T>(GameObject prefabs, string name, RewardType type, int amount) where T : RewardDrop
	{
		// Drops use 2D physics; the amount is stored as given.
		GameObject go = Prefab(prefabs, name, "Untagged", typeof(Rigidbody2D));
		T drop = go.AddComponent<T>();
		drop.spriteRenderer = go.AddComponent<SpriteRenderer>();
		drop.rewardType = type;
		drop.amount = amount;
		return drop.gameObject;
	}

	static GameObject Prefab(GameObject parent, string name, string tag, params Type[] components)
	{
		GameObject go = Child(parent, name);
		// The tag must be defined in Unity's tag list, or assigning it throws.
		go.tag = tag;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	static void Pool(ItemPoolManager pools, string name, GameObject prefab, int amount)
	{
		// Nothing is checked: a repeated name simply adds a second entry.
		pools.pooledObject.Add(new PoolItem { name = name, Item = prefab, initialAmountToPool = amount });
	}

	// ---- Reward scenes ----

	static void Reward()
	{
		RewardScene(Root("Reward").AddComponent<RewardManager>(), typeof(RewardResultHelper));
	}

	static void TutorialReward()
	{
		GameObject root = Root("TutorialReward");
		// TutorialRewardManager is passed on as a RewardManager, so it gets the whole layout below
		// plus a hidden dialog helper.
		TutorialRewardManager manager = root.AddComponent<TutorialRewardManager>();
		manager.dialogHelper = Child(root, "dialogHelper", false).AddComponent<TutorialDialogHelper>();
		RewardScene(manager, typeof(TutorialRewardResultHelper));
	}

	// The chests (one per QuestRewards slot: clear, turns, combo, two luck rolls), the result and the helper's card.
	// A click on the scene's root moves the sequence on, as the screen-wide collider did; the result view has its own
	// collider (a click completes its count-up, the next one moves on to the helper's card).
	static void RewardScene(RewardManager manager, Type resultHelperType)
	{
		Scenes.UiCamera(null);
		GameObject root = manager.gameObject;
		manager.rewardUI = Child(root, "rewardUI", false);
		manager.chestHelper = new List<RewardChestHelper>();
		// Five hidden chest children, chest1 to chest5, under the hidden reward UI.
		for (int i = 0; i < 5; i++)
			manager.chestHelper.Add(Child(manager.rewardUI, "chest" + (i + 1), false).AddComponent<RewardChestHelper>());
		manager.resultUI = Child(root, "resultUI", false);
		manager.resultUI.AddComponent<BoxCollider>();
		// The caller picks the helper type, which must derive from RewardResultHelper or the cast
		// throws.
		manager.resultHelper = (RewardResultHelper)manager.resultUI.AddComponent(resultHelperType);
		// The item and monster templates sit under a hidden holder, so only their clones appear.
		GameObject prefabs = Child(root, "prefabs", false);
		Component item = Child(prefabs, "rewardItem").AddComponent<RewardItemViewHelper>();
		Set(manager.resultHelper, "gridItems", ResultGrid(manager.resultUI, "gridItems", item));
		Component monster = Child(prefabs, "rewardMonster").AddComponent<IconHelper>();
		Set(manager.resultHelper, "gridMonsters", ResultGrid(manager.resultUI, "gridMonsters", monster));

		manager.helperUI = Child(root, "helperUI", false);
		// One assignment fills both manager.friendHelper and the local friend.
		RewardFriendHelper friend = manager.friendHelper = manager.helperUI.AddComponent<RewardFriendHelper>();
		// The helper's card belongs to no helper list.
		friend.friendButton = Child(manager.helperUI, "friendButton").AddComponent<FriendButton>();
		friend.friendButton.friendHelperSelect = Unset<FriendHelperSelect>(friend.friendButton.gameObject, "friendHelperSelect");
		friend.friendGetPalPoint = Child(manager.helperUI, "friendGetPalPoint", false);
		// The pal-point, invitation and limit panels' OK buttons all call the same OkPressed.
		Button(friend.friendGetPalPoint, "friendOkButton", friend.OkPressed);
		friend.makeFriend = Child(manager.helperUI, "makeFriend", false);
		Button(friend.makeFriend, "yesMakeFriendButton", friend.YesMakeFriendButtonPressed);
		Button(friend.makeFriend, "noMakeFriendButton", friend.NoMakeFriendButtonPressed);
		friend.invitationSent = Child(manager.helperUI, "invitationSent", false);
		Button(friend.invitationSent, "invitationOkButton", friend.OkPressed);
		friend.limitReach = Child(manager.helperUI, "limitReach", false);
		Button(friend.limitReach, "limitReachOkButton", friend.OkPressed);
	}

	// A result grid (hidden until its reveal); its generator clones the item prefab once per drop.
	static UIGrid ResultGrid(GameObject parent, string name, Component item)
	{
		GameObject go = Child(parent, name, false);
		// Generator and grid sit on the same hidden object; the item's own GameObject is the
		// template.
		go.AddComponent<GameObjectGenerator>().objectToGenerate = item.gameObject;
		return go.AddComponent<UIGrid>();
	}
}
