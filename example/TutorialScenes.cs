// The tutorial's part of the scene table (DESIGN.md "Scenes", JOBS.md J20): after the player is created, the battle
// explanation (its script isn't in src: the table wires what it did), the tutorial battle, "TutorialContinue" (go on
// with the full tutorial or not) and "TutorialMain", the main screen whose TutorialMainController points at one tab
// after another, with the tutorial's tab scenes (party, map, mission) and its fusion and evolution overlays. Names
// not in the code are this table's: "TutorialBattle", the tutorial tabs' sceneToLoad (TabScenes) and the overlays
// "TutorialFusionOverlay" and "TutorialEvolutionOverlay". Dialogs move on with a click on "dialogHelper", tips of
// the tutorial battle with a click on the tip. The reward scene after the battle is BattleScenes'.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

public static class TutorialScenes
{
	public const string BattleScene = "TutorialBattle";

	// Inspector values.

	// MainButtonToggle.sceneToLoad of TutorialMain's tabs (map, party, mission, summon, shop, friend); no tutorial
	// class exists for the last three.
	public static readonly string[] TabScenes = { "TutorialMap", "TutorialParty", "TutorialMission", "Summon", "Shop", "Friend" };

	// The helper of the tutorial battle: a level 1 monster of no player.
	public const string HelperName = "Helper";
	public const int HelperMonsterId = 1;

	// The boxes the fusion and evolution steps take, as places in the player's box list (DBManager.GetUpdatedBoxId):
	// the leader as the base, then the first of the two fusion monsters a new player gets; the leader evolves.
	public const int TutorialFusionBase = 0;
	public const int TutorialFusionMaterial = 3;
	public const int TutorialEvolution = 0;

	static readonly string[] TabFields = { "toggleMap", "toggleParty", "toggleMission", "toggleSummon", "toggleShop", "toggleFriend" };
	static readonly string[] TabColliders = { "mapCollider", "partyCollider", "missionCollider", "summonCollider", "shopCollider", "friendCollider" };

	// The tutorial battle's tips, in the order TutorialBattleTipManager shows them; a click on a tip dismisses it.
	static readonly string[] Tips = { "shootTip", "pierceTip", "reactiveSkillTip", "pickupTip", "bossTip", "winTip" };

	public static void Register()
	{
		EngineHost.RegisterScene("TutorialBattleExplaination", BattleExplaination);
		EngineHost.RegisterScene(BattleScene, Battle);
		EngineHost.RegisterScene("TutorialContinue", Continue);
		EngineHost.RegisterScene("TutorialMain", TutorialMain);
		EngineHost.RegisterScene(TabScenes[0], Map);
		EngineHost.RegisterScene(TabScenes[1], Party);
		EngineHost.RegisterScene(TabScenes[2], Mission);
		EngineHost.RegisterScene("TutorialFusionOverlay", FusionOverlay);
		EngineHost.RegisterScene("TutorialEvolutionOverlay", EvolutionOverlay);
	}

	// ---- Battle explanation ----

	// The scene is also reached from LoadPlayerData, where no "TutorialManager" scene was added, so it holds its own.
	// Its button ends the explanation (BattleExplainationCompleted), gives the tutorial battle its helper (the battle
	// and its rewards read FriendHelperData; no helper list comes before this battle) and starts the battle.
	static void BattleExplaination()
	{
		Scenes.UiCamera(null);
		TutorialManager manager = Root("TutorialManager").AddComponent<TutorialManager>();
		GameObject root = Root("TutorialBattleExplaination");
		UIButton ok = Button(root, "battleExplainationOk", manager.BattleExplainationCompleted);
		EventDelegate.Add(ok.onClick, () => FriendHelperData.Instance.SetData(0, HelperName, 1, false, HelperMonsterId, 1, 0, 0, 0, 0));
		EventDelegate.Add(ok.onClick, () => SceneManager.Instance.LoadScene(BattleScene));
	}

	// ---- Tutorial battle ----

	// BattleScenes' battle scene with the tutorial's managers and tips.
	static void Battle()
	{
		KeyValuePair<TutorialBattleManager, TutorialTurnManager> managers = BattleScenes.Battle<TutorialBattleManager, TutorialTurnManager>();

		// The item that BattleItemSpawnHelper.ForceSpawnItem makes appear with the pick-up tip: the health pickup.
		Object.FindObjectOfType<BattleItemSpawnHelper>().itemNameToSpawn = new List<string> { "Item_Health" };

		GameObject root = Root("TutorialBattleTipManager");
		TutorialBattleTipManager tips = root.AddComponent<TutorialBattleTipManager>();
		foreach (string tip in Tips) {
			WindowTransitionHandler window = Scenes.Window(root, tip, false);
			EventDelegate.Add(window.gameObject.AddComponent<UIButton>().onClick, tips.DismissWindow);
			Set(tips, tip, window);
		}
		Set(managers.Key, "tipManager", tips);
		Set(managers.Value, "tipManager", tips);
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

	// ---- TutorialMain ----

	// The main screen's header and tabs (as Scenes' "Main") with TutorialMainController: the arrow that points at the
	// step's button, the black backdrop and the dialog box. A tab's button is its toggle with the collider (off until
	// its step) and panel the controller raises above the backdrop; a press also tells the controller (On<Tab>Pressed).
	static void TutorialMain()
	{
		Scenes.UiCamera(null);
		GameObject header = Root("TutorialMain");
		TutorialMainController main = header.AddComponent<TutorialMainController>();
		Child(header, "spTimer").AddComponent<SPTimerViewHandler>();
		main.arrowTransform = Child(header, "arrow", false).transform;
		main.blackBg = Child(header, "blackBg", false);
		Set(main, "dialogHelper", Dialog(header));

		EventDelegate.Callback[] pressed = { main.OnMapPressed, main.OnPartyPressed, main.OnMissionPressed, main.OnSummonPressed, null, null };
		for (int i = 0; i < TabScenes.Length; i++) {
			GameObject tab = Child(header, "tab" + Scenes.TabScenes[i]);
			tab.AddComponent<Animation>();
			MainButtonToggle button = tab.AddComponent<MainButtonToggle>();
			button.sceneToLoad = TabScenes[i];
			button.enabled = false;

			GameObject go = Child(Child(tab, "button"), TabFields[i]);
			UIToggle toggle = go.AddComponent<UIToggle>();
			toggle.group = 1;
			EventDelegate.Add(toggle.onChange, () => button.enabled = toggle.value);
			Set(main, TabFields[i], toggle);
			if (i == 0)
				main.initialToggle = toggle;
			go.AddComponent<UIPanel>();
			BoxCollider collider = go.AddComponent<BoxCollider>();
			collider.enabled = false;
			Set(main, TabColliders[i], collider);
			if (pressed[i] != null)
				EventDelegate.Add(go.AddComponent<UIButton>().onClick, pressed[i]);
		}
	}

	// The party tab: the team-up, fusion and evolution buttons that TutorialPartyManager enables one at a time.
	static void Party()
	{
		Scenes.UiCamera(null);
		FusionScenes.MonsterSelector();
		GameObject root = Root("TutorialParty");
		TutorialPartyManager manager = root.AddComponent<TutorialPartyManager>();
		manager.teamUpButtonCollider = PartyButton(root, "btnTeamUp", "TeamUp", manager.OnTeamUpClicked);
		manager.fusionButtonCollider = PartyButton(root, "btnFusion", "TutorialFusion", manager.OnFusionClicked);
		manager.evolutionButtonCollider = PartyButton(root, "btnEvolution", "TutorialEvolution", manager.OnEvolutionClicked);
	}

	// A party button that adds its overlay (LoadOverlayScene adds "Overlay" to the name) and tells the manager.
	static BoxCollider PartyButton(GameObject parent, string name, string overlay, EventDelegate.Callback pressed)
	{
		LoadOverlayScene loader = Child(parent, name).AddComponent<LoadOverlayScene>();
		loader.overlaySceneName = overlay;
		UIButton button = loader.gameObject.AddComponent<UIButton>();
		EventDelegate.Add(button.onClick, loader.LoadOverlay);
		EventDelegate.Add(button.onClick, pressed);
		loader.gameObject.AddComponent<UIPanel>();
		return loader.gameObject.AddComponent<BoxCollider>();
	}

	// The fusion screen of FusionScenes with the tutorial's manager, drop manager and slots: the base is box
	// TutorialFusionBase, the material box TutorialFusionMaterial (list places in the player's box).
	static void FusionOverlay()
	{
		FusionScenes.MonsterSelector();
		GameObject root = OverlayRoot("Tutorial Fusion Overlay");
		PartyScenes.MonsterInfo(root);
		TutorialFusionManager manager = root.AddComponent<TutorialFusionManager>();
		TutorialFusionDropManager drops = root.AddComponent<TutorialFusionDropManager>();
		manager.tutorialBaseBoxId = TutorialFusionBase;
		manager.tutorialMaterialBoxId = TutorialFusionMaterial;
		manager.dialogHelper = Dialog(root);
		manager.arrowToBase = Child(root, "arrowToBase", false);
		manager.arrowToMaterial = Child(root, "arrowToMaterial", false);
		manager.backButtonCollider = BackButton(root, "fusionBackButton", manager.BackButtonPressed);

		FusionScenes.DropSlots<TutorialFusionBaseDropContainer, TutorialFusionMaterialDropContainer>(root, manager, drops);

		manager.confirmButton = Button(root, "fuseButton", manager.OnClickAttemptFuse);
		manager.confirmButton.gameObject.AddComponent<BoxCollider>();
		manager.confirmBtnSprite = manager.confirmButton.gameObject.AddComponent<UISprite>();

		GameObject anims = Child(root, "fuseAnims", false);
		manager.fuseAnims = anims;
		Cinematic(anims, "FusionEnded", 5f);
		for (int i = 1; i <= FusionScenes.FusionMaterialSlots; i++)
			manager.fusionMaterialSprite.Add(Child(anims, "materialSprite" + i).AddComponent<SpriteRenderer>());
		manager.fusionBaseSprite = Child(anims, "baseSprite").AddComponent<SpriteRenderer>();
		Set(manager, "fusionResultViewHandler", Child(anims, "fusionResult").AddComponent<FusionResultViewHandler>());
		Set(manager, "fusionSuccessLabelHandler", Child(anims, "fusionSuccessLabel").AddComponent<FusionSuccessLabelHandler>());
		Child(anims, "fusionSFX").AddComponent<FusionSFXPlayer>();
	}

	// The evolution screen of FusionScenes with the tutorial's manager and slot: only box TutorialEvolution evolves.
	static void EvolutionOverlay()
	{
		FusionScenes.MonsterSelector();
		GameObject root = OverlayRoot("Tutorial Evolution Overlay");
		PartyScenes.MonsterInfo(root);
		TutorialEvolutionManager manager = root.AddComponent<TutorialEvolutionManager>();
		manager.dialogHelper = Dialog(root);
		manager.arrowDropMonsterIntoSlot = Child(root, "arrowDropMonsterIntoSlot", false);
		manager.monsterToEvolveBoxId = TutorialEvolution;
		manager.backButtonCollider = BackButton(root, "evolutionBackButton", manager.BackButtonPressed);

		FusionScenes.EvolutionBase(root, manager, Child(root, "evolutionBase").AddComponent<TutorialEvolutionDropContainer>());

		manager.evolveButton = Button(root, "evolveButton", manager.OnClickAttemptEvolve);
		EventDelegate.Add(manager.evolveButton.onClick, manager.EvolveButtonPressed);
		manager.evolveButton.gameObject.AddComponent<BoxCollider>();

		FusionScenes.EvolutionAnim(manager, Child(root, "evolutionAnim", false));
	}

	// The map tab (MapScenes' map screen) with TutorialMapManager: its dialog, the panels it lowers once the new
	// area is entered, and area 1's button telling it so.
	static void Map()
	{
		TutorialMapManager manager = MapScenes.MapScreen<TutorialMapManager>("TutorialMap");
		manager.dialogHelper = Dialog(manager.gameObject);
		manager.avatar.gameObject.AddComponent<UIPanel>();
		AreaButton area = manager.areaButtons[1];
		area.gameObject.AddComponent<UIPanel>();
		EventDelegate.Add(area.GetComponent<UIButton>().onClick, manager.AreaButtonPressed);
	}

	// The mission tab with TutorialMissionManager: the completed-mission template it shows (mission 0) and the info
	// screen whose accept button claims it.
	static void Mission()
	{
		Scenes.UiCamera(null);
		GameObject root = Root("TutorialMission");
		TutorialMissionManager manager = root.AddComponent<TutorialMissionManager>();
		manager.dialogHelper = Dialog(root);
		manager.grid = Child(root, "grid").AddComponent<UIGrid>();
		GameObject view = Child(root, "missionView");
		view.AddComponent<Animation>();
		manager.missionView = view.AddComponent<Gui_startTransition>();
		manager.missionView.clipName1 = "anim_panelEnter";
		manager.missionView.clipName2 = "anim_panelExit";

		GameObject template = Child(Child(root, "templates"), "missionCompletedButton", false);
		MissionButton button = template.AddComponent<MissionButton>();
		button.missionNameLabel = Child(template, "missionName").AddComponent<UILabel>();
		button.newGO = Child(template, "new");
		button.redeemedGO = Child(template, "redeemed", false);
		button.clearGO = Child(template, "clear");
		EventDelegate.Add(template.AddComponent<UIButton>().onClick, button.ShowMissionInfo);
		manager.buttonCompletedMission = button;

		GameObject info = Child(root, "missionInfo", false);
		TutorialMissionInfoScreen screen = info.AddComponent<TutorialMissionInfoScreen>();
		screen.missionNameLabel = Child(info, "missionName").AddComponent<UILabel>();
		screen.missionRewardNameLabel = Child(info, "missionRewardName").AddComponent<UILabel>();
		screen.acceptButton = Button(info, "acceptButton", screen.AddReward);
		screen.acceptButton.gameObject.AddComponent<BoxCollider>();
		Set(manager, "claimButton", screen.acceptButton);
		manager.missionInfo = screen;
	}

	// ---- Helpers (the rest are the table's own, in Scenes) ----

	// The dialog box of a tutorial screen, hidden until the screen shows it; a click on it moves the dialog on.
	static TutorialDialogHelper Dialog(GameObject parent)
	{
		return Child(parent, "dialogHelper", false).AddComponent<TutorialDialogHelper>();
	}

	// The back button of a tutorial overlay: tells the manager, then closes the overlay as the close buttons do.
	static BoxCollider BackButton(GameObject parent, string name, EventDelegate.Callback pressed)
	{
		UIButton button = Button(parent, name, pressed);
		EventDelegate.Add(button.onClick, button.gameObject.AddComponent<HideOverlayScene>().HideOverlay);
		return button.gameObject.AddComponent<BoxCollider>();
	}
}
