// The fusion, evolution, evolution-item and sell overlays' part of the scene table (DESIGN.md "Scenes"): each
// overlay is added over the party tab (LoadOverlayScene: overlaySceneName + "Overlay") under a root whose name the
// shared monster selector reads for its drag rules ("Fusion Overlay", "Evolution Overlay", "Sell Overlay"). The
// evolution-item overlay's name isn't in the code: "EvolutionItemOverlay" is this table's (PartyScenes' party tab
// loads all four). Drops on the slots are NGUI's OnDrop(GameObject) with the dragged selector slot, as
// UIDragDropItem delivers them. The fusion and evolution cinematics end with an animation event calling
// FusionEnded / EvolutionEnded (Scenes.Cinematic). The selector is shared
// with PartyScenes (MonsterSelector below); the info panel a long press opens is PartyScenes.MonsterInfo.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

public static class FusionScenes
{
	// Inspector values: the number of material slots on the fusion screen, of sell slots ("n/ 10"), of the
	// evolution screen's item rows (the most items an evolution asks for), and the selector's page size.
	public const int FusionMaterialSlots = 5;
	public const int SellSlots = 10;
	public const int EvolutionItemRows = 3;
	public const int SelectorSlots = 15;

	// The evolution-item overlay's item buttons ("Gui_button_evoItem<id>"): one per item of the static tables.
	public static int[] EvolutionItems = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

	public static void Register()
	{
		EngineHost.RegisterScene("FusionOverlay", FusionOverlay);
		EngineHost.RegisterScene("EvolutionOverlay", EvolutionOverlay);
		EngineHost.RegisterScene("EvolutionItemOverlay", EvolutionItemOverlay);
		EngineHost.RegisterScene("SellOverlay", SellOverlay);
	}

	// ---- Fusion ----

	static void FusionOverlay()
	{
		MonsterSelector();
		GameObject root = OverlayRoot("Fusion Overlay");
		PartyScenes.MonsterInfo(root);
		FusionManager manager = root.AddComponent<FusionManager>();
		FusionDropManager drops = root.AddComponent<FusionDropManager>();

		DropSlots<FusionBaseDropContainer, FusionMaterialDropContainer>(root, manager, drops);

		manager.confirmButton = ColliderButton(root, "fuseButton", manager.OnClickAttemptFuse);
		manager.confirmBtnSprite = manager.confirmButton.gameObject.AddComponent<UISprite>();

		// The cinematic and the result; the skip button jumps to the result's end.
		GameObject anims = Child(root, "fuseAnims");
		manager.fuseAnims = anims;
		Cinematic(anims, "FusionEnded", 5f);
		for (int i = 1; i <= FusionMaterialSlots; i++)
			manager.fusionMaterialSprite.Add(Child(anims, "materialSprite" + i).AddComponent<SpriteRenderer>());
		manager.fusionBaseSprite = Child(anims, "baseSprite").AddComponent<SpriteRenderer>();
		Set(manager, "fusionResultViewHandler", Child(anims, "fusionResult").AddComponent<FusionResultViewHandler>());
		Set(manager, "fusionSuccessLabelHandler", Child(anims, "fusionSuccessLabel").AddComponent<FusionSuccessLabelHandler>());
		Child(anims, "fusionSFX").AddComponent<FusionSFXPlayer>();
		Scenes.Button(anims, "fusionSkipButton", manager.SkipResultSequence);
		anims.SetActive(false);

		WindowTransitionHandler maxLevel = Scenes.Window(root, "windowWarningMaxLevel", false);
		Set(manager, "windowWarningMaxLevel", maxLevel);
		Scenes.Button(maxLevel.gameObject, "maxLevelProceedButton", manager.OnClickProceedMaxLevel);
		Scenes.Button(maxLevel.gameObject, "maxLevelDenyButton", manager.OnClickDenyMaxLevel);

		WindowTransitionHandler highRarity = Scenes.Window(root, "windowWarningHighRarity", false);
		Set(manager, "windowWarningHighRarity", highRarity);
		WarningHighRarityViewHandler rareIcons = highRarity.gameObject.AddComponent<WarningHighRarityViewHandler>();
		var icons = new List<IconHelper>();
		for (int i = 1; i <= FusionMaterialSlots; i++)
			icons.Add(Icon(highRarity.gameObject, "rareMaterial" + i));
		Set(rareIcons, "icons", icons);
		Set(manager, "windowWarningHighRarityViewHandler", rareIcons);
		Scenes.Button(highRarity.gameObject, "highRarityProceedButton", manager.OnClickProceedHigherRarity);
		Scenes.Button(highRarity.gameObject, "highRarityDenyButton", manager.OnClickDenyHigherRarity);
	}

	// ---- Evolution ----

	static void EvolutionOverlay()
	{
		MonsterSelector();
		GameObject root = OverlayRoot("Evolution Overlay");
		PartyScenes.MonsterInfo(root);
		EvolutionManager manager = root.AddComponent<EvolutionManager>();

		EvolutionBase(root, manager, Child(root, "evolutionBase").AddComponent<EvolutionDropContainer>());

		manager.evolveButton = ColliderButton(root, "evolveButton", manager.OnClickAttemptEvolve);

		GameObject anim = Child(root, "evolutionAnim");
		EvolutionAnim(manager, anim);
		anim.SetActive(false);
	}

	// The evolution screen's base slot, result (evolved monster, item rows, gold needed) and stats; the tutorial's
	// screen shares them.
	internal static void EvolutionBase(GameObject root, EvolutionManager manager, EvolutionDropContainer drop)
	{
		drop.evolutionManager = manager;
		drop.monsterUiTexture = drop.gameObject.AddComponent<UITexture>();
		manager.monsterBaseTexture = drop.monsterUiTexture;

		GameObject result = Child(root, "containerResult");
		Set(manager, "containerResult", result);
		manager.monsterEvolvedTexture = Child(result, "evolvedTexture").AddComponent<UITexture>();
		for (int i = 1; i <= EvolutionItemRows; i++) {
			GameObject row = Child(result, "evolutionItem" + i);
			EvolutionSetupMaterialUi ui = row.AddComponent<EvolutionSetupMaterialUi>();
			ui.materialTexture = row.AddComponent<UISprite>();
			ui.tweenBlink = row.AddComponent<TweenColor>();
			manager.evoSetupMaterialUi.Add(ui);
		}

		// The gold label blinks (goldTweenColor) when the player can't pay; the base level label when it's too low.
		manager.goldNeededLabel = Child(result, "goldNeeded").AddComponent<UILabel>();
		EvolutionStatsViewHandler stats = Child(root, "stats").AddComponent<EvolutionStatsViewHandler>();
		Set(stats, "goldTweenColor", manager.goldNeededLabel.gameObject.AddComponent<TweenColor>());
		GameObject baseLevel = Child(stats.gameObject, "baseLabelLevel");
		Set(stats, "baseLabelLevel", baseLevel.AddComponent<UILabel>());
		baseLevel.AddComponent<TweenColor>();
		Set(manager, "statsViewHandler", stats);
	}

	// The evolution cinematic's item sprites, before and after sprites and sound.
	internal static void EvolutionAnim(EvolutionManager manager, GameObject anim)
	{
		manager.evolutionAnim = anim;
		Cinematic(anim, "EvolutionEnded", 5f);
		manager.animEvoItemSprite = new List<UISprite>();
		for (int i = 1; i <= EvolutionItemRows; i++)
			manager.animEvoItemSprite.Add(Child(anim, "animItem" + i).AddComponent<UISprite>());
		manager.beforeSprite = Child(anim, "beforeSprite").AddComponent<SpriteRenderer>();
		manager.afterSprite = Child(anim, "afterSprite").AddComponent<SpriteRenderer>();
		anim.AddComponent<EvolutionSFXPlayer>();
	}

	// ---- Evolution items (list and transmute) ----

	static void EvolutionItemOverlay()
	{
		GameObject root = OverlayRoot("Evolution Item Overlay");
		EvolutionItemManager manager = root.AddComponent<EvolutionItemManager>();

		GameObject list = Child(root, "evolutionItems");
		list.AddComponent<Animation>();
		manager.transitionEvoItem = list.AddComponent<Gui_startTransition>();
		manager.transitionEvoItem.clipName1 = "anim_windowEnter";
		manager.transitionEvoItem.clipName2 = "anim_windowExit";
		// One button per evolution item of the static tables; EvolutionItemInstance reads the id from its name.
		manager.evolutionItemInstances = new List<EvolutionItemInstance>();
		foreach (int id in EvolutionItems)
			manager.evolutionItemInstances.Add(Child(list, "Gui_button_evoItem" + id).AddComponent<EvolutionItemInstance>());

		GameObject panel = Child(root, "transmute");
		EvolutionTransmuteManager transmute = panel.AddComponent<EvolutionTransmuteManager>();
		transmute.transmuteButton = ColliderButton(panel, "transmuteButton", transmute.Transmutate);
		transmute.materialSprites = new List<UISprite>();
		transmute.materialAmountRequiredLabel = new List<UILabel>();
		transmute.materialTotalLabel = new List<UILabel>();
		for (int i = 1; i <= EvolutionItemRows; i++) {
			GameObject material = Child(panel, "transmuteMaterial" + i);
			transmute.materialSprites.Add(material.AddComponent<UISprite>());
			transmute.materialAmountRequiredLabel.Add(Child(material, "required").AddComponent<UILabel>());
			transmute.materialTotalLabel.Add(Child(material, "owned").AddComponent<UILabel>());
		}
		Scenes.Button(panel, "transmuteCloseButton", manager.HideTransmute);
		manager.transmuteManager = transmute;
		panel.SetActive(false);

		// The evolution-item tips (tutorial step 9): a click on the dialog moves it on.
		GameObject dialog = Child(root, "dialogHelper");
		Set(manager, "dialogHelper", dialog.AddComponent<TutorialDialogHelper>());
		dialog.SetActive(false);
	}

	// ---- Sell ----

	static void SellOverlay()
	{
		MonsterSelector();
		GameObject root = OverlayRoot("Sell Overlay");
		PartyScenes.MonsterInfo(root);
		SellManager manager = root.AddComponent<SellManager>();

		for (int i = 1; i <= SellSlots; i++) {
			SellDropContainer slot = Child(root, "sellSlot" + i).AddComponent<SellDropContainer>();
			slot.containerId = i;
			slot.sellManager = manager;
			slot.monsterUiTexture = slot.gameObject.AddComponent<UITexture>();
		}
		manager.sellButton = ColliderButton(root, "sellButton", manager.SellMonsters);
		manager.cancelButton = ColliderButton(root, "sellCancelButton", manager.ClearContainers);
	}

	// ---- The shared monster selector ----

	// UIMonsterSelector with its page of slots (GameObjectGenerator clones the slot prefab in the selector's Awake),
	// count and page labels, page and sort buttons. Every scene that shows the selector holds it, first: the copy
	// that woke first keeps itself for the session and hides itself in Start; later copies destroy themselves.
	internal static GameObject MonsterSelector()
	{
		GameObject root = Root("UIMonsterSelector");
		UIMonsterSelector selector = root.AddComponent<UIMonsterSelector>();

		GameObject prefabs = Child(root, "prefabs");
		prefabs.SetActive(false);
		GameObject slot = Child(prefabs, "monsterSlot");
		slot.AddComponent<UITexture>();
		slot.AddComponent<BoxCollider>();
		slot.AddComponent<UIDragDropItem>();
		MonsterDataForContainer data = slot.AddComponent<MonsterDataForContainer>();
		data.button = slot.AddComponent<UIButton>();
		data.disableLabel = Child(slot, "disableLabel").AddComponent<UILabel>();
		data.labelNew = Child(slot, "labelNew");
		data.level = Child(slot, "level").AddComponent<UILabel>();
		data.lockIconHelper = LockIcon(slot);

		GameObject grid = Child(root, "grid");
		selector.grid = grid.AddComponent<UIGrid>();
		selector.gameObjectGenerator = grid.AddComponent<GameObjectGenerator>();
		selector.gameObjectGenerator.objectToGenerate = slot;
		selector.gameObjectGenerator.totalNumber = SelectorSlots;

		selector.monsterCountLabel = Child(root, "monsterCount").AddComponent<UILabel>();
		selector.monsterCountLabel.gameObject.AddComponent<TweenColor>();
		selector.hideAnim = root.AddComponent<Animation>();
		Scenes.Button(root, "selectorLeftButton", selector.OnButtonPressedLeft);
		Scenes.Button(root, "selectorRightButton", selector.OnButtonPressedRight);

		Scenes.Button(root, "sortButton", selector.ShowOrderSelection);
		GameObject sorts = Child(root, "sortOrder");
		selector.sortOrderGO = sorts;
		SortButtons(sorts, "sortBy", selector.SortByObtained, selector.SortByHp, selector.SortByFavourite, selector.SortByElement,
			selector.SortByAtk, selector.SortBySpd, selector.SortByLuk, selector.SortByLv, selector.SortByRarity);
		sorts.SetActive(false);
		return root;
	}

	// ---- Helpers ----

	// An overlay's root: SceneInstance marks it for SceneManager.HideOverlay; the close button gives the top UI
	// back, hides the selector and then the overlay.
	static GameObject OverlayRoot(string name)
	{
		GameObject root = Scenes.OverlayRoot(name);
		CloseButton(root, "closeButton");
		return root;
	}

	// A button whose collider the manager turns on and off.
	static UIButton ColliderButton(GameObject parent, string name, EventDelegate.Callback onClick)
	{
		UIButton button = Scenes.Button(parent, name, onClick);
		button.gameObject.AddComponent<BoxCollider>();
		return button;
	}

	static IconHelper Icon(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		IconHelper icon = go.AddComponent<IconHelper>();
		icon.icon = go.AddComponent<UITexture>();
		return icon;
	}

	// The fusion screen's drop slots, the base and the materials (the tutorial's screen has its own container classes).
	internal static void DropSlots<TBase, TMaterial>(GameObject root, FusionManager manager, FusionDropManager drops)
		where TBase : FusionBaseDropContainer where TMaterial : FusionMaterialDropContainer
	{
		FusionBaseDropContainer baseContainer = Child(root, "fusionBase").AddComponent<TBase>();
		baseContainer.type = FusionDropType.Base;
		baseContainer.fusionManager = manager;
		baseContainer.monsterUiTexture = baseContainer.gameObject.AddComponent<UITexture>();
		manager.baseContainer = baseContainer;
		Set(drops, "baseContainer", baseContainer);

		var slots = new List<FusionMaterialDropContainer>();
		for (int i = 1; i <= FusionMaterialSlots; i++) {
			FusionMaterialDropContainer slot = Child(root, "fusionMaterial" + i).AddComponent<TMaterial>();
			slot.containerId = i;
			slot.fusionManager = manager;
			slot.monsterUiTexture = slot.gameObject.AddComponent<UITexture>();
			slots.Add(slot);
			manager.fusionMaterialMonsterBoxIds.Add(Constants.defaultId);
		}
		Set(drops, "materialSlots", slots);
	}
}
