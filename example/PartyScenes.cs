// The summon and party tabs' part of the scene table (DESIGN.md "Scenes"): the "Summon" tab (offers, confirmation,
// reveal, tip window, the box-full prompt) and the "Party" tab (buttons that add the party screens as overlays),
// with the overlays of the team screen, the monster box, the dictionary and the box expansion. Their scene names
// are the tab's sceneToLoad (Scenes.TabScenes) and LoadOverlayScene's overlaySceneName + "Overlay"; the roots'
// names are this table's, except "Team Up Overlay", which the selector's drag rules read. The shared selector is
// FusionScenes.MonsterSelector(). The reveal's clip ends with an animation event that calls SummonEnded.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

public static class PartyScenes
{
	// Inspector values: the party screen's parties (TeamUpManager shows "n / 5"), slots per party, the box's and
	// the dictionary's icon pools (MonsterBoxManager shows 30 a page, 25 in the dictionary).
	public const int Parties = 5;
	public const int PartySlots = 3;
	public const int BoxIcons = 30;
	public const int DictionaryIcons = 25;

	// The party tab's buttons: LoadOverlayScene.overlaySceneName of each ("Fusion", "Evolution", "Sell" and
	// "EvolutionItem" load FusionScenes' overlays).
	public static readonly string[] PartyOverlays = { "TeamUp", "MonsterBox", "Dictionary", "Fusion", "Evolution", "EvolutionItem", "Sell" };

	public static void Register()
	{
		EngineHost.RegisterScene(Scenes.TabScenes[3], Summon);
		EngineHost.RegisterScene(Scenes.TabScenes[1], Party);
		EngineHost.RegisterScene("TeamUpOverlay", TeamUpOverlay);
		EngineHost.RegisterScene("MonsterBoxOverlay", () => MonsterBoxOverlay("Monster Box Overlay", false));
		EngineHost.RegisterScene("DictionaryOverlay", () => MonsterBoxOverlay("Dictionary Overlay", true));
		EngineHost.RegisterScene("ExpandPartyOverlay", ExpandPartyOverlay);
	}

	// ---- Summon tab ----

	static void Summon()
	{
		Scenes.UiCamera(null);
		// The prompt first: its Start hides it before SummonManager's Start may show it.
		CapacityFull();
		Tip();

		GameObject root = Root("Summon");
		SummonManager manager = root.AddComponent<SummonManager>();
		manager.segmentScrollView = Child(root, "segmentScroll").AddComponent<UIScrollView>();
		manager.segmentGrid = Child(manager.segmentScrollView.gameObject, "segmentGrid").AddComponent<UIGrid>();
		manager.summonSegmentPrefab = SummonSegment(root);
		manager.crystalSprites = new List<UISprite>();
		for (int i = 1; i <= 3; i++)
			manager.crystalSprites.Add(Child(root, "crystal" + i).AddComponent<UISprite>());
		manager.loaderShopMagicStone = Loader(root, "loaderShopMagicStone", "ShopMagicStone");

		// The confirmation: summon when the balance covers the price, else the shop (magic stones only).
		WindowTransitionHandler confirmation = Scenes.Window(root, "summonConfirmation", false);
		Set(manager, "subConfirmationWindow", confirmation);
		SummonConfirmationView view = confirmation.gameObject.AddComponent<SummonConfirmationView>();
		Set(view, "summonButtonGO", Scenes.Button(confirmation.gameObject, "confirmSummonButton", view.OnSummonClicked).gameObject);
		// Only a magic-stone offer shows the shop button.
		GameObject shop = Scenes.Button(confirmation.gameObject, "confirmShopButton", manager.OnClickGoToShop).gameObject;
		shop.SetActive(false);
		Set(view, "shopButtonGO", shop);
		Set(view, "cancelButtonGO", Scenes.Button(confirmation.gameObject, "confirmCancelButton", manager.OnConfirmationCancelPressed).gameObject);

		// The reveal: the summoned monster's picture and the rarity banner (English and Chinese).
		GameObject anims = Child(root, "summonAnims");
		anims.AddComponent<SummonSFXPlayer>();
		manager.unitGet = Child(anims, "unitGet").AddComponent<SpriteRenderer>();
		RarityLabelHandler rarity = anims.AddComponent<RarityLabelHandler>();
		foreach (string label in new[] { "EN_get", "EN_rare", "EN_superRare", "CN_get", "CN_rare", "CN_superRare" }) {
			GameObject go = Child(anims, label);
			go.SetActive(false);
			Set(rarity, label, go);
		}
		Set(manager, "rarityLabelHandler", rarity);
		manager.summonAnims = anims;
		// The rarity banner comes at 4 s; the reveal ends at 6.
		Scenes.Cinematic(anims, "SummonEnded", 6f);
		anims.SetActive(false);
	}

	// One offer of the list (SummonManager instantiates it per offer, named "summonSegment1", ... by its place); its
	// button picks the offer.
	static GameObject SummonSegment(GameObject parent)
	{
		GameObject prefabs = Child(parent, "prefabs");
		prefabs.SetActive(false);
		GameObject segment = Child(prefabs, "summonSegment");
		segment.AddComponent<ListPlace>();
		SummonViewInstance instance = segment.AddComponent<SummonViewInstance>();
		instance.summonButton = Scenes.Button(segment, "summonButton", instance.SummonClicked);
		return segment;
	}

	// The tip window (J30): TipManager shows a random tip of the static tables; ok closes it.
	static void Tip()
	{
		GameObject root = Root("TipManager");
		TipManager tips = root.AddComponent<TipManager>();
		tips.tipTransitionHandler = Scenes.Window(root, "tipWindow", false);
		tips.tipTitleLabel = Child(tips.tipTransitionHandler.gameObject, "tipTitle").AddComponent<UILabel>();
		tips.tipMessageLabel = Child(tips.tipTransitionHandler.gameObject, "tipMessage").AddComponent<UILabel>();
		Scenes.Button(tips.tipTransitionHandler.gameObject, "tipOkButton", tips.OnClickTipConfirm);
	}

	// The box-full prompt (CapacityFullManager hides itself in Start, so its window is its own object): expand the
	// box (shop tab), fuse or sell (party tab), or close.
	internal static CapacityFullManager CapacityFull()
	{
		GameObject root = Root("CapacityFull");
		WindowTransitionHandler window = WindowOn(root);
		CapacityFullManager manager = root.AddComponent<CapacityFullManager>();
		Set(manager, "transitionHandler", window);
		Set(manager, "labelExcessCount", Child(root, "capacityExcessLabel").AddComponent<UILabel>());
		Set(manager, "loaderExpandCapacity", Loader(root, "loaderExpandCapacity", "ExpandParty"));
		Set(manager, "loaderFusion", Loader(root, "loaderFusion", "Fusion"));
		Set(manager, "loaderSell", Loader(root, "loaderSell", "Sell"));
		Scenes.Button(root, "capacityExpandButton", manager.OnClickGoToExpand);
		Scenes.Button(root, "capacityFusionButton", manager.OnClickGoToFusion);
		Scenes.Button(root, "capacitySellButton", manager.OnClickGoToSell);
		Scenes.Button(root, "capacityCloseButton", manager.Hide);
		return manager;
	}

	// ---- Party tab ----

	static void Party()
	{
		Scenes.UiCamera(null);
		FusionScenes.MonsterSelector();
		GameObject root = Root("Party");
		foreach (string overlay in PartyOverlays) {
			LoadOverlayScene loader = Loader(root, "btn" + overlay, overlay);
			EventDelegate.Add(loader.gameObject.AddComponent<UIButton>().onClick, loader.LoadOverlay);
		}
	}

	// Five parties side by side in a centred scroll view (a party is named with its index, as OnCenterComplete
	// reads it), each with its drop slots and stat panels; the selector below gives the monsters to drop.
	static void TeamUpOverlay()
	{
		FusionScenes.MonsterSelector();
		GameObject root = OverlayRoot("Team Up Overlay");
		TeamUpManager manager = root.AddComponent<TeamUpManager>();

		GameObject main = Child(root, "teamUpMain");
		Set(manager, "mainTransitionHandler", main.AddComponent<MultiWindowTransitionHandler>());
		GameObject scroll = Child(main, "partyScrollView");
		manager.scrollView = scroll.AddComponent<UIScrollView>();
		manager.centerOnChild = scroll.AddComponent<UICenterOnChild>();
		for (int k = 0; k < Parties; k++) {
			GameObject party = Child(scroll, "Gui_panel_teamUp_partySlot" + k);
			TeamUpSlotsManager slots = party.AddComponent<TeamUpSlotsManager>();
			slots.teamUpManager = manager;
			slots.dropContainers = new List<TeamUpDropContainer>();
			slots.slotInstances = new List<TeamUpSlotInstance>();
			for (int i = 0; i < PartySlots; i++) {
				TeamUpDropContainer drop = Child(party, "partyDrop" + k + i).AddComponent<TeamUpDropContainer>();
				drop.slotsManager = slots;
				drop.monsterIcon = drop.gameObject.AddComponent<UITexture>();
				slots.dropContainers.Add(drop);
				GameObject member = Child(party, "partyMember" + k + i);
				TeamUpSlotInstance slot = member.AddComponent<TeamUpSlotInstance>();
				EventDelegate.Add(member.AddComponent<UIButton>().onClick, slot.ShowMonsterInfo);
				slots.slotInstances.Add(slot);
			}
			manager.slotManagers.Add(slots);
		}
		// The view opens on the first party.
		manager.centerOnChild.centeredObject = manager.slotManagers[0].gameObject;
		manager.currentPartyLabel = Child(main, "currentPartyLabel").AddComponent<UILabel>();
		manager.totalHealth = Child(main, "totalHealthLabel").AddComponent<UILabel>();
		manager.confirmButton = Scenes.Button(main, "teamUpConfirmButton", manager.UpdateTeamFormation);
		manager.confirmButton.gameObject.AddComponent<BoxCollider>();
		CloseButton(main, "teamUpCloseButton");
		MonsterInfo(root);
	}

	// The monster box (30 a page) or the dictionary (25 a page): a page of icons from the generator, page and sort
	// buttons, and the info panel an icon opens.
	static void MonsterBoxOverlay(string name, bool isDictionary)
	{
		GameObject root = OverlayRoot(name);
		MonsterBoxManager manager = root.AddComponent<MonsterBoxManager>();
		manager.isDictionary = isDictionary;

		GameObject main = Child(root, "boxMain");
		Set(manager, "transitionHandler", main.AddComponent<MultiWindowTransitionHandler>());
		GameObject icons = Child(main, "boxIcons");
		manager.grid = icons.AddComponent<UIGrid>();
		manager.generator = icons.AddComponent<GameObjectGenerator>();
		manager.generator.objectToGenerate = BoxIcon(root);
		manager.generator.totalNumber = isDictionary ? DictionaryIcons : BoxIcons;
		manager.monsterCountLabel = Child(main, "boxCountLabel").AddComponent<UILabel>();
		manager.currentPageLabel = Child(main, "boxPageLabel").AddComponent<UILabel>();
		manager.totalPageLabel = Child(main, "boxTotalPagesLabel").AddComponent<UILabel>();
		manager.sortTypeLabel = Child(main, "boxSortLabel").AddComponent<UILabel>();
		Scenes.Button(main, "boxLeftButton", manager.OnButtonPressedLeft);
		Scenes.Button(main, "boxRightButton", manager.OnButtonPressedRight);

		Scenes.Button(main, "boxSortButton", manager.ShowOrderSelection);
		GameObject sorts = Child(main, "boxSortOrder");
		manager.sortOrderGO = sorts;
		SortButtons(sorts, "boxSortBy", manager.SortByObtained, manager.SortByHp, manager.SortByFavourite, manager.SortByElement,
			manager.SortByAtk, manager.SortBySpd, manager.SortByLuk, manager.SortByLv, manager.SortByRarity);
		sorts.SetActive(false);
		CloseButton(main, "boxCloseButton");
		MonsterInfo(root);
	}

	// An icon of the box page (the generator names the clones "boxIcon00", "boxIcon01", ...).
	static GameObject BoxIcon(GameObject parent)
	{
		GameObject prefabs = Child(parent, "prefabs");
		prefabs.SetActive(false);
		GameObject go = Child(prefabs, "boxIcon");
		go.AddComponent<BoxCollider>();
		IconHelper icon = go.AddComponent<IconHelper>();
		icon.icon = go.AddComponent<UITexture>();
		icon.idLabel = Child(go, "idLabel").AddComponent<UILabel>();
		icon.level = Child(Child(go, "levelFrame"), "level").AddComponent<UILabel>();
		icon.labelNew = Child(go, "labelNew");
		icon.lockIconHelper = LockIcon(go);
		return go;
	}

	// The box expansion (J19): five more places for a magic stone; without a stone the proceed button sends the
	// player towards the stone shop.
	static void ExpandPartyOverlay()
	{
		GameObject root = OverlayRoot("Expand Party Overlay");
		SceneInstance instance = root.GetComponent<SceneInstance>();
		ExpandPartyManager manager = root.AddComponent<ExpandPartyManager>();
		manager.sceneInstance = instance;

		WindowTransitionHandler window = Scenes.Window(root, "expandWindow", true);
		ExpandCapacityViewHandler view = window.gameObject.AddComponent<ExpandCapacityViewHandler>();
		Set(view, "textSufficient", Child(window.gameObject, "expandSufficientText").AddComponent<UILabel>());
		Set(view, "textInsufficient", Child(window.gameObject, "expandInsufficientText").AddComponent<UILabel>());
		Scenes.Button(window.gameObject, "expandProceedButton", view.OnClickProceed);
		Scenes.Button(window.gameObject, "expandCancelButton", instance.HideOverlay);
	}

	// ---- Helpers ----

	// The monster info panel of a screen: the helper stays awake (Instance) while its window is hidden; the lock
	// toggle calls ToggleLock on change, as NGUI's onChange was wired.
	internal static void MonsterInfo(GameObject parent)
	{
		GameObject go = Child(parent, "monsterInfo");
		UIMonsterInfoHelper helper = go.AddComponent<UIMonsterInfoHelper>();
		WindowTransitionHandler window = Scenes.Window(go, "monsterInfoWindow", false);
		Set(helper, "transitionHandler", window);
		UIToggle lockToggle = Child(window.gameObject, "monsterInfoLock").AddComponent<UIToggle>();
		EventDelegate.Add(lockToggle.onChange, helper.ToggleLock);
		Set(helper, "btnLock", lockToggle);
		MonsterBoxEXPViewHandler exp = Child(window.gameObject, "monsterInfoExp").AddComponent<MonsterBoxEXPViewHandler>();
		Set(exp, "labelNextEXP", Child(exp.gameObject, "monsterInfoNextExp").AddComponent<UILabel>());
		Set(exp, "progressBar", Child(exp.gameObject, "monsterInfoExpBar").AddComponent<UISprite>());
		Set(helper, "expViewHandler", exp);
		Scenes.Button(window.gameObject, "monsterInfoCloseButton", helper.TransitionOut);
	}
}
