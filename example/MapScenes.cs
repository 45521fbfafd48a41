// The map's part of the scene table (DESIGN.md "Scenes"): the "Map" tab scene (Scenes.TabScenes[0]) with MapManager,
// its world map (areas, paths, the avatar, the event area, the camera that pans over it) and its windows (quest list,
// helper list, quest confirmation, event list, event quests, insufficient SP); then the overlays the map opens:
// "RecoverSpOverlay" (stamina refill for a magic stone) and "NotificationOverlay" (the news; its content is not in
// src, so it holds only its close button). Item templates that the lists instantiate are built inactive, as prefabs.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

public static class MapScenes
{
	// Inspector values: one area button per area of the static tables (areaId = index), where it sits on the map.
	public static readonly Vector3[] AreaPositions = { new Vector3(-200f, -100f, 0f), new Vector3(150f, 80f, 0f) };

	// The party panels of the quest confirmation, one per party of the player.
	const int PartyCount = 5;

	public static void Register()
	{
		EngineHost.RegisterScene(Scenes.TabScenes[0], () => MapScreen<MapManager>("Map"));
		EngineHost.RegisterScene("RecoverSpOverlay", RecoverSpOverlay);
		EngineHost.RegisterScene("NotificationOverlay", NotificationOverlay);
	}

	// ---- Map ----

	// The map screen with a manager of type T (the tutorial's TutorialMapManager may reuse it).
	internal static T MapScreen<T>(string rootName) where T : MapManager
	{
		Scenes.UiCamera(null);
		// The box-full prompt that the quest and event lists raise (the party screens' builder).
		PartyScenes.CapacityFull();
		GameObject root = Root(rootName);
		T manager = root.AddComponent<T>();
		World(manager);

		Set(manager, "transitionWorldMapTitle", Animated(root, "worldMapTitle", true).AddComponent<Gui_startTransition>());
		manager.freeMagicStoneButtonGO = Button(root, "freeMagicStoneButton", manager.ShowInviteOverlay).gameObject;
		manager.inviteOverlayBgGO = Child(root, "inviteOverlayBg", false);

		// The overlays; LoadOverlayScene adds "Overlay" to the name (the last three come with the invite screens).
		manager.loaderShopStamina = Loader(root, "loaderShopStamina", "RecoverSp");
		manager.loaderNotification = Loader(root, "loaderNotification", "Notification");
		manager.loaderRateUs = Loader(root, "loaderRateUs", "RateUs");
		manager.loaderLikeUs = Loader(root, "loaderLikeUs", "LikeUs");
		manager.loaderInvite = Loader(root, "loaderInvite", "Invite");

		QuestWindows(manager, root);
		EventWindows(manager, root);

		WindowTransitionHandler insufficientSP = Scenes.Window(root, "windowInsufficientSP", false);
		manager.windowInsufficientSP = insufficientSP;
		Button(insufficientSP.gameObject, "spShopButton", manager.GoToShop);
		Button(insufficientSP.gameObject, "spCloseButton", manager.HideInsufficientSPWindow);
		return manager;
	}

	// The camera that pans (MapNavigationHelper, MapInputHelper's handle) beside the map it looks at: the area buttons
	// (shown as they open), the paths between them, the event area and the avatar.
	static void World(MapManager manager)
	{
		GameObject world = Root("WorldMap");
		GameObject mapCamera = Child(world, "mapCamera");
		mapCamera.AddComponent<MapNavigationHelper>();
		Set(world.AddComponent<MapInputHelper>(), "navigationHandle", mapCamera);

		GameObject map = Child(world, "map");
		GameObject areas = Child(map, "areas");
		for (int i = 0; i < AreaPositions.Length; i++) {
			GameObject go = Child(areas, "area" + i);
			go.transform.localPosition = AreaPositions[i];
			AreaButton area = go.AddComponent<AreaButton>();
			area.areaId = i;
			EventDelegate.Add(go.AddComponent<UIButton>().onClick, area.AreaClicked);
			Animated(go, "icon", true).AddComponent<AreaButtonAnimHandler>();
			go.SetActive(false);
			manager.areaButtons.Add(area);
			if (i > 0)
				manager.areaPaths.Add(Child(map, "path" + i).AddComponent<AreaPathAnimHandler>());
		}

		// Events are played in area 0.
		GameObject eventArea = Child(areas, "eventButton");
		eventArea.transform.localPosition = AreaPositions[0] + new Vector3(0f, 60f, 0f);
		EventButton eventButton = eventArea.AddComponent<EventButton>();
		eventButton.areaId = 0;
		EventDelegate.Add(eventArea.AddComponent<UIButton>().onClick, eventButton.EventAreaClicked);

		GameObject avatar = Child(map, "avatar");
		manager.avatar = avatar.AddComponent<MapAvatar>();
		Set(manager.avatar, "mapAvatarAnimHandler", Animated(avatar, "avatarSprite", true).AddComponent<MapAvatarAnimHandler>());
	}

	// Quest list -> helper list -> quest confirmation.
	static void QuestWindows(MapManager manager, GameObject root)
	{
		GameObject questWindow = Child(root, "questSelect");
		manager.windowQuestSelect = questWindow.AddComponent<MultiWindowTransitionHandler>();
		manager.questSelectGO = questWindow;
		QuestSelect quests = questWindow.AddComponent<QuestSelect>();
		quests.grid = Child(questWindow, "questGrid").AddComponent<UIGrid>();
		quests.newQuestButton = QuestButtonTemplate(questWindow, "newQuestButton", quests);
		quests.completedQuestButton = QuestButtonTemplate(questWindow, "completedQuestButton", quests);
		Button(questWindow, "questBack", quests.Deactivate);
		questWindow.SetActive(false);

		GameObject helperWindow = Child(root, "helperSelect");
		manager.helperSelectGO = helperWindow;
		FriendHelperSelect helpers = helperWindow.AddComponent<FriendHelperSelect>();
		helpers.grid = Child(helperWindow, "helperGrid").AddComponent<UIGrid>();
		GameObject helperTemplate = Child(helperWindow, "helperButton", false);
		helpers.button = helperTemplate.AddComponent<FriendButton>();
		helpers.button.friendHelperSelect = helpers;
		EventDelegate.Add(helperTemplate.AddComponent<UIButton>().onClick, helpers.button.FriendHelperSelected);
		Button(helperWindow, "helperBack", helpers.Deactivate);
		helperWindow.SetActive(false);

		// The party panels hang under the carousel, named as OnCenterComplete parses them; the first is centred.
		GameObject confirmationWindow = Child(root, "questConfirmation");
		manager.questConfirmationGO = confirmationWindow;
		QuestConfirmation confirmation = confirmationWindow.AddComponent<QuestConfirmation>();
		manager.questConfirmation = confirmation;
		GameObject parties = Child(confirmationWindow, "parties");
		confirmation.centerOnChild = parties.AddComponent<UICenterOnChild>();
		confirmation.partyInstances = new List<QuestPartyInstance>();
		for (int i = 0; i < PartyCount; i++) {
			QuestPartyInstance party = Child(parties, "Gui_panel_party" + i).AddComponent<QuestPartyInstance>();
			party.icons = new List<UITexture>();
			party.levelLabels = new List<UILabel>();
			for (int j = 0; j < 3; j++) {
				party.icons.Add(Child(party.gameObject, "icon" + j).AddComponent<UITexture>());
				party.levelLabels.Add(Child(party.gameObject, "level" + j).AddComponent<UILabel>());
			}
			confirmation.partyInstances.Add(party);
		}
		confirmation.centerOnChild.centeredObject = confirmation.partyInstances[0].gameObject;
		Button(confirmationWindow, "startBattle", manager.GoToBattle);
		Button(confirmationWindow, "confirmationBack", confirmation.Deactivate);
		confirmationWindow.SetActive(false);
	}

	// Event list -> event quests (then the same helper list and confirmation).
	static void EventWindows(MapManager manager, GameObject root)
	{
		GameObject eventWindow = Child(root, "eventSelect");
		manager.windowEventSelect = eventWindow.AddComponent<MultiWindowTransitionHandler>();
		manager.eventSelectGO = eventWindow;
		EventSelect events = eventWindow.AddComponent<EventSelect>();
		events.grid = Child(eventWindow, "eventGrid").AddComponent<UIGrid>();
		GameObject eventTemplate = Child(eventWindow, "eventSelectButton", false);
		events.eventSelectButtonTemplate = eventTemplate.AddComponent<EventSelectButton>();
		events.eventSelectButtonTemplate.eventSelect = events;
		events.eventSelectButtonTemplate.bonusLabel = Child(eventTemplate, "bonusLabel", false).AddComponent<UILabel>();
		EventDelegate.Add(eventTemplate.AddComponent<UIButton>().onClick, events.eventSelectButtonTemplate.OnClicked);
		Button(eventWindow, "eventBack", events.Deactivate);
		eventWindow.SetActive(false);

		GameObject eventQuestWindow = Child(root, "eventQuestSelect");
		manager.windowEventModeSelect = eventQuestWindow.AddComponent<MultiWindowTransitionHandler>();
		manager.eventQuestGO = eventQuestWindow;
		EventQuestSelect eventQuests = eventQuestWindow.AddComponent<EventQuestSelect>();
		eventQuests.grid = Child(eventQuestWindow, "eventQuestGrid").AddComponent<UIGrid>();
		eventQuests.normalQuestTemplate = EventQuestButtonTemplate(eventQuestWindow, "eventQuestButton", eventQuests);
		eventQuests.completedQuestTemplate = EventQuestButtonTemplate(eventQuestWindow, "completedEventQuestButton", eventQuests);
		Button(eventQuestWindow, "eventQuestBack", eventQuests.Deactivate);
		eventQuestWindow.SetActive(false);
	}

	static QuestButton QuestButtonTemplate(GameObject parent, string name, QuestSelect quests)
	{
		GameObject go = Child(parent, name, false);
		QuestButton button = go.AddComponent<QuestButton>();
		button.questSelect = quests;
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, button.OnFinished);
		button.rewardViewHelper = RewardView(go);
		return button;
	}

	static EventQuestButton EventQuestButtonTemplate(GameObject parent, string name, EventQuestSelect eventQuests)
	{
		GameObject go = Child(parent, name, false);
		EventQuestButton button = go.AddComponent<EventQuestButton>();
		button.eventQuestSelect = eventQuests;
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, button.OnFinished);
		button.rewardViewHelper = RewardView(go);
		return button;
	}

	// A quest's possible drops: icons for monsters and evolution items.
	static RewardViewHelper RewardView(GameObject questButton)
	{
		RewardViewHelper view = Child(questButton, "rewards").AddComponent<RewardViewHelper>();
		view.grid = Child(view.gameObject, "rewardGrid").AddComponent<UIGrid>();
		view.questSelectMonsterIconPrefab = Child(view.gameObject, "monsterIcon", false);
		view.questSelectMonsterIconPrefab.AddComponent<IconHelper>();
		view.questSelectEvoItemPrefab = Child(view.gameObject, "evoItemIcon", false);
		view.questSelectEvoItemPrefab.AddComponent<EvoItemRewardIcon>();
		return view;
	}

	// ---- Overlays ----

	// The refill: confirmation (sufficient or not enough magic stones), result, and the window for want of a magic stone
// (on to the magic stone shop).
	static void RecoverSpOverlay()
	{
		GameObject root = OverlayRoot("RecoverSpOverlay");
		SceneInstance scene = root.GetComponent<SceneInstance>();
		RecoverSpManager manager = root.AddComponent<RecoverSpManager>();
		manager.sceneInstance = scene;

		WindowTransitionHandler confirmation = Scenes.Window(root, "windowConfirmation", true);
		Set(manager, "windowConfirmation", confirmation);
		StaminaRecViewHandler proceed = confirmation.gameObject.AddComponent<StaminaRecViewHandler>();
		Button(confirmation.gameObject, "recoverSpProceed", proceed.OnClickProceed);
		Button(confirmation.gameObject, "recoverSpCancel", scene.HideOverlay);

		WindowTransitionHandler result = Scenes.Window(root, "windowResult", false);
		Set(manager, "windowResult", result);
		Set(manager, "successViewHandler", result.gameObject.AddComponent<StaminaRecSuccessViewHandler>());
		Button(result.gameObject, "recoverSpOk", scene.HideOverlay);

		WindowTransitionHandler magicStone = Scenes.Window(root, "windowMagicStone", false);
		Set(manager, "windowMagicStone", magicStone);
		Button(magicStone.gameObject, "magicStoneOk", scene.HideOverlay);
		LoadOverlayScene stoneShop = Loader(magicStone.gameObject, "loaderShopMagicStone", "ShopMagicStone");
		Button(magicStone.gameObject, "magicStoneShop", stoneShop.LoadOverlay);
	}

	static void NotificationOverlay()
	{
		GameObject root = OverlayRoot("NotificationOverlay");
		SceneInstance scene = root.GetComponent<SceneInstance>();
		Button(root, "notificationClose", scene.HideOverlay);
	}
}
