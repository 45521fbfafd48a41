// The tutorial's part of the scene table (DESIGN.md "Scenes", JOBS.md J20): after the player is created, the battle
// explanation (its script isn't in src: the table wires what it did), the tutorial battle, "TutorialContinue" (go on
// with the full tutorial or not) and "TutorialMain", the main screen whose TutorialMainController points at one tab
// after another, with the tutorial's tab scenes (party, map, mission) and its fusion and evolution overlays. Names
// not in the code are this table's: "TutorialBattle", the tutorial tabs' sceneToLoad (TabScenes) and the overlays
// "TutorialFusionOverlay" and "TutorialEvolutionOverlay". Dialogs move on with a click on "dialogHelper", tips of
// the tutorial battle with a click on the tip. The reward scene after the battle is BattleScenes'.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class TutorialScenes
{
	public const string BattleScene = "TutorialBattle";

	// Inspector values.

	// MainButtonToggle.sceneToLoad of TutorialMain's tabs (map, party, mission, summon, shop, friend); no tutorial
	// class exists for the last three.
	public static readonly string[] TabScenes = { "TutorialMap", "TutorialParty", "TutorialMission", "Summon", "Shop", "Friend" };

	// The tutorial battle's tips, in the order TutorialBattleTipManager shows them; a click on a tip dismisses it.
	static readonly string[] Tips = { "shootTip", "pierceTip", "reactiveSkillTip", "pickupTip", "bossTip", "winTip" };

	public static void Register()
	{
		EngineHost.RegisterScene("TutorialBattleExplaination", BattleExplaination);
		EngineHost.RegisterScene(BattleScene, Battle);
		EngineHost.RegisterScene("TutorialContinue", Continue);
	}

	// ---- Battle explanation ----

	// The scene is also reached from LoadPlayerData, where no "TutorialManager" scene was added, so it holds its own.
	// Its button ends the explanation (BattleExplainationCompleted) and starts the tutorial battle.
	static void BattleExplaination()
	{
		Scenes.UiCamera(null);
		TutorialManager manager = Root("TutorialManager").AddComponent<TutorialManager>();
		GameObject root = Root("TutorialBattleExplaination");
		UIButton ok = Button(root, "battleExplainationOk", manager.BattleExplainationCompleted);
		EventDelegate.Add(ok.onClick, () => SceneManager.Instance.LoadScene(BattleScene));
	}

	// ---- Tutorial battle ----

	// BattleScenes' battle scene with the tutorial's managers and tips, and only the party's three monsters: no helper
	// is chosen before the tutorial battle. The tutorial turn manager comes first (others register with it in Awake);
	// the battle manager takes over the inspector values of the plain one.
	static void Battle()
	{
		TutorialTurnManager turns = Root("TurnManager").AddComponent<TutorialTurnManager>();
		typeof(BattleScenes).GetMethod("Battle", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

		foreach (TurnManager plain in Object.FindObjectsOfType<TurnManager>())
			if (plain != turns)
				Object.DestroyImmediate(plain.gameObject);

		BattleManager plainManager = Object.FindObjectOfType<BattleManager>();
		TutorialBattleManager manager = plainManager.gameObject.AddComponent<TutorialBattleManager>();
		foreach (FieldInfo field in typeof(BattleManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			field.SetValue(manager, field.GetValue(plainManager));
		Object.DestroyImmediate(plainManager);

		PlayerManager party = Object.FindObjectOfType<PlayerManager>();
		Object.DestroyImmediate(party.playerPawns[3].gameObject);
		Object.DestroyImmediate(party.activeSkillButtonHelper[3].gameObject);
		party.playerPawns.RemoveAt(3);
		party.activeSkillButtonHelper.RemoveAt(3);

		// The item that BattleItemSpawnHelper.ForceSpawnItem makes appear with the pick-up tip: a health pickup that
		// grows every two turns.
		GameObject prefabs = Child(Root("TutorialPrefabs"), "Item_Health");
		prefabs.transform.parent.gameObject.SetActive(false);
		prefabs.AddComponent<SphereCollider>();
		BattleItemPickupHealth pickup = prefabs.AddComponent<BattleItemPickupHealth>();
		Set(pickup, "sprite", prefabs.AddComponent<SpriteRenderer>());
		pickup.spritesToTransform.Add(Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f));
		pickup.turnToTransform = new List<int> { 2, 2 };
		Object.FindObjectOfType<ItemPoolManager>().pooledObject.Add(new PoolItem { name = "Item_Health", Item = prefabs, initialAmountToPool = 2 });
		Object.FindObjectOfType<BattleItemSpawnHelper>().itemNameToSpawn = new List<string> { "Item_Health" };

		GameObject root = Root("TutorialBattleTipManager");
		TutorialBattleTipManager tips = root.AddComponent<TutorialBattleTipManager>();
		foreach (string tip in Tips) {
			WindowTransitionHandler window = Scenes.Window(root, tip, false);
			EventDelegate.Add(window.gameObject.AddComponent<UIButton>().onClick, tips.DismissWindow);
			Set(tips, tip, window);
		}
		Set(manager, "tipManager", tips);
		Set(turns, "tipManager", tips);
	}

	// ---- Continue or not ----

	// After two lines of dialog, Yes (the full tutorial in TutorialMain) or No (a last line, then Main).
	static void Continue()
	{
		Scenes.UiCamera(null);
		GameObject root = Root("TutorialContinue");
		TutorialContinueHelper helper = root.AddComponent<TutorialContinueHelper>();
		helper.dialogHelper = Dialog(root);
		helper.tutorialContinueSelection = Child(root, "tutorialContinueSelection", false);
		Button(helper.tutorialContinueSelection, "continueYesButton", helper.YesSelected);
		Button(helper.tutorialContinueSelection, "continueNoButton", helper.NoSelected);
	}

	// ---- Helpers (the rest are the table's own, in Scenes) ----

	// The dialog box of a tutorial screen, hidden until the screen shows it; a click on it moves the dialog on.
	static TutorialDialogHelper Dialog(GameObject parent)
	{
		return Child(parent, "dialogHelper", false).AddComponent<TutorialDialogHelper>();
	}

	static GameObject Root(string name)
	{
		return Scenes.Root(name);
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject child = Scenes.Child(parent, name);
		child.SetActive(active);
		return child;
	}

	static UIButton Button(GameObject parent, string name, EventDelegate.Callback onClick)
	{
		return Scenes.Button(parent, name, onClick);
	}

	static void Set(object target, string field, object value)
	{
		Scenes.Set(target, field, value);
	}
}
