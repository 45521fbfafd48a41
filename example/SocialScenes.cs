// The social part of the scene table (DESIGN.md "Scenes"): the mission, shop and friend tabs (Scenes.TabScenes
// [2], [4], [5]), the menu scene with the mailbox, options, data reset and account recovery, and the overlays those
// screens open: the magic-stone shop, the invite / free-stone overlay and the rate-us and like-us prompts. List rows
// (missions, messages, friends, requests) are inactive templates that the managers clone, as the prefabs were; the
// friend and request rows are named by their place ("friendInfo1", "requestInfo1", ...).
// Overlay names are LoadOverlayScene.overlaySceneName + "Overlay": "ShopMagicStone", "Invite", "RateUs", "LikeUs".
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

/// <summary>
/// Register maps each scene name to the builder that makes its objects.
/// </summary>
public static class SocialScenes
{
	// Inspector values.

	// LoginTimeMission.missionCompletedLoginTime: days since the first launch -> the mission it completes.
	public static readonly int[,] LoginMissions = { { 3, 5 }, { 7, 6 }, { 14, 9 } };

	// The price the magic-stone offers' labels show until the store's prices are known.
	public const string InspectorPrice = "---";

	public static void Register()
	{
		// Indexes into Scenes.TabScenes: 2 is mission, 4 is shop, 5 is friend.
		EngineHost.RegisterScene(Scenes.TabScenes[2], Mission);
		EngineHost.RegisterScene(Scenes.TabScenes[4], Shop);
		EngineHost.RegisterScene(Scenes.TabScenes[5], Friend);
		EngineHost.RegisterScene(Scenes.MenuScene, Menu);
		EngineHost.RegisterScene("ShopMagicStoneOverlay", ShopMagicStoneOverlay);
		// The flags are in the order invites, likeUs, rateUs. For example, "RateUsOverlay" passes
		// false, false, true and gets only the rate-us button.
		EngineHost.RegisterScene("InviteOverlay", () => FreeStonesOverlay("InviteOverlay", true, true, true));
		EngineHost.RegisterScene("RateUsOverlay", () => FreeStonesOverlay("RateUsOverlay", false, false, true));
		EngineHost.RegisterScene("LikeUsOverlay", () => FreeStonesOverlay("LikeUsOverlay", false, true, false));
	}

	// ---- Mission tab ----

	static void Mission()
	{
		Scenes.UiCamera(null);

		// Before the list, so missions earned by login time show as completed.
		LoginTimeMission login = Root("LoginTimeMission").AddComponent<LoginTimeMission>();
		// Rebuilt from LoginMissions on each build. With { 3, 5 }, day 3 completes mission 5, and
		// the three rows give three entries.
		login.missionCompletedLoginTime = new List<MissionCompletedLoginTime>();
		for (int i = 0; i < LoginMissions.GetLength(0); i++) {
			var entry = new MissionCompletedLoginTime { daysTakenToComplete = LoginMissions[i, 0], missionComplete = LoginMissions[i, 1] };
			login.missionCompletedLoginTime.Add(entry);
		}

		GameObject root = Root("Mission");
		MissionManager manager = root.AddComponent<MissionManager>();
		manager.grid = Child(root, "grid").AddComponent<UIGrid>();
		manager.missionView = Transition(root, "missionView");

		GameObject templates = Child(root, "templates");
		// Two templates are made, and only the completed one starts with the clear mark shown.
		manager.buttonActivatedMission = MissionButtonTemplate(templates, "missionButton", false);
		manager.buttonCompletedMission = MissionButtonTemplate(templates, "missionCompletedButton", true);

		GameObject info = Child(root, "missionInfo");
		MissionInfoScreen screen = info.AddComponent<MissionInfoScreen>();
		screen.itemIconSprite = Child(info, "itemIcon").AddComponent<UISprite>();
		screen.monsterIconHelper = Child(info, "monsterIcon").AddComponent<IconHelper>();
		screen.missionNameLabel = Label(info, "missionName");
		screen.missionRewardNameLabel = Label(info, "missionRewardName");
		screen.acceptButton = Button(info, "acceptButton", screen.AddReward);
		screen.acceptButton.gameObject.AddComponent<BoxCollider>();
		manager.missionInfo = screen;
		// The screen is wired first, then hidden.
		info.SetActive(false);
	}

	// The completed missions' prefab shows the "clear" mark; the claimed ones turn it into "redeemed".
	static MissionButton MissionButtonTemplate(GameObject parent, string name, bool completed)
	{
		GameObject go = Child(parent, name);
		MissionButton button = go.AddComponent<MissionButton>();
		button.missionNameLabel = Label(go, "missionName");
		button.newGO = Child(go, "new");
		button.redeemedGO = Child(go, "redeemed");
		// Every template starts with "redeemed" hidden.
		button.redeemedGO.SetActive(false);
		button.clearGO = Child(go, "clear");
		button.clearGO.SetActive(completed);
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, button.ShowMissionInfo);
		// Copies of an inactive template start inactive too.
		go.SetActive(false);
		return button;
	}

	// ---- Shop tab and the magic-stone shop ----

	static void Shop()
	{
		Scenes.UiCamera(null);
		GameObject root = Root("Shop");
		ShopManager manager = root.AddComponent<ShopManager>();
		// Only the main shop window starts shown.
		manager.shopMain = Window(root, "shopMain", true);
		manager.shopSubMagicStone = Window(root, "shopSubMagicStone", false);
		manager.shopSubStaminaPoint = Window(root, "shopSubStaminaPoint", false);
		manager.shopSubExpandBox = Window(root, "shopSubExpandBox", false);
		manager.loadShopOverlay = Child(root, "loadShopOverlay").AddComponent<LoadOverlayScene>();
		// This opens "ShopMagicStoneOverlay", the scene registered above.
		manager.loadShopOverlay.overlaySceneName = "ShopMagicStone";

		GameObject main = manager.shopMain.gameObject;
		Button(main, "magicStoneButton", manager.OnClickGoToMagicStone);
		Button(main, "staminaPointButton", manager.OnClickGoToStaminaPoint);
		Button(main, "expandBoxButton", manager.OnClickGoToExpandBox);
	}

	static void ShopMagicStoneOverlay()
	{
		GameObject root = Overlay("ShopMagicStoneOverlay");
		root.AddComponent<MagicStoneShopManager>();
		PriceTagManager prices = root.AddComponent<PriceTagManager>();

		var options = new List<PurchaseOptionHolder>();
		// One option is made per PurchaseType value, named "purchase" plus the value's name, so a
		// new enum value gets its row here without further changes. SKUData.getProductQuantity is
		// asked once per value.
		foreach (PurchaseType type in System.Enum.GetValues(typeof(PurchaseType))) {
			GameObject go = Child(root, "purchase" + type);
			PurchaseOptionHolder option = go.AddComponent<PurchaseOptionHolder>();
			Set(option, "purchaseType", type);
			UILabel title = Label(go, "title");
			// The quantity is fixed into the title's localisation helper when the overlay is
			// built.
			Set(title.gameObject.AddComponent<MagicStoneVariableQuantityLocalisationHelper>(), "quantity", SKUData.getProductQuantity(type));
			Set(option, "labelTitle", title);
			UILabel price = Label(go, "price");
			price.text = InspectorPrice;
			Set(option, "labelPrice", price);
			EventDelegate.Add(go.AddComponent<UIButton>().onClick, option.OnClickPurchaseItem);
			options.Add(option);
		}
		// The list keeps Enum.GetValues order, which is ascending by underlying value.
		Set(prices, "purchaseOptions", options);
	}

	// ---- Friend tab ----

	static void Friend()
	{
		Scenes.UiCamera(null);
		GameObject root = Root("Friend");
		root.AddComponent<FriendGANavigationTracker>();
		// The monster info panel the rows' icons open.
		PartyScenes.MonsterInfo(root);
		FriendList(Child(root, "friendList"));
		FriendRequests(Child(root, "friendRequests"));
		FriendSearch(Child(root, "friendSearch"));
	}

	static void FriendList(GameObject root)
	{
		FriendListManager manager = root.AddComponent<FriendListManager>();
		manager.grid = Child(root, "grid").AddComponent<UIGrid>();
		manager.scrollView = manager.grid.gameObject.AddComponent<UIScrollView>();
		manager.mainViewTransition = Transition(root, "mainView");
		manager.titleViewTransition = Transition(root, "titleView");
		// The no-friends window starts hidden.
		Set(manager, "windowNoFriends", Window(root, "windowNoFriends", false));

		GameObject template = Child(root, "friendInfo");
		template.AddComponent<ListPlace>();
		// FriendInfo also builds the delete panel's row, so both read the same child names.
		FriendListInfo info = FriendInfo(template);
		Button(template, "deleteFriendButton", info.DeleteRequest);
		// Copies of this template start inactive too.
		template.SetActive(false);
		manager.baseInstance = info;

		// The list's own confirmation: its Yes deletes the friend (FriendListManager.DeleteRequest); it has no
		// request manager.
		manager.confirmPanelInfo = ConfirmPanel(root, "deleteFriendPanel", null);
		manager.confirmPanelInfo.friendConfirmManager = Unset<FriendConfirmationManager>(manager.confirmPanelInfo.gameObject, "friendConfirmManager");
		// Yes goes to the list manager itself, since this panel has no request manager.
		Button(manager.confirmPanelInfo.gameObject, "deleteFriendYesButton", manager.DeleteRequest);
		Button(manager.confirmPanelInfo.gameObject, "deleteFriendNoButton", manager.HideConfirmPanelInfo);
	}

	static void FriendRequests(GameObject root)
	{
		FriendConfirmationManager manager = root.AddComponent<FriendConfirmationManager>();
		manager.grid = Child(root, "grid").AddComponent<UIGrid>();
		manager.mainViewTransition = Transition(root, "mainView");
		manager.titleViewTransition = Transition(root, "titleView");
		Set(manager, "windowNoRequests", Window(root, "windowNoRequests", false));
		// The two bulk buttons are kept as GameObjects.
		Set(manager, "btnAcceptAll", Button(root, "acceptAllButton", manager.AcceptAllButtonPressed).gameObject);
		Set(manager, "btnRejectAll", Button(root, "rejectAllButton", manager.RejectAllButtonPressed).gameObject);

		GameObject template = Child(root, "requestInfo");
		template.AddComponent<ListPlace>();
		FriendConfirmationInfo info = template.AddComponent<FriendConfirmationInfo>();
		info.monsterIcon = Child(template, "monsterIcon").AddComponent<UITexture>();
		info.nameLabel = Label(template, "name");
		info.levelLabel = Label(template, "level");
		// Instantiate keeps references to objects outside the copied object, so every cloned row
		// keeps this manager.
		info.friendConfirmationManager = manager;
		Button(template, "acceptButton", info.AcceptRequest);
		Button(template, "rejectButton", info.RejectRequest);
		template.SetActive(false);
		manager.baseInstance = info;

		// Unlike the friend list's panel, this one gets its manager.
		manager.confirmPanelInfo = ConfirmPanel(root, "requestPanel", manager);
		// Yes runs on the panel, and No runs on the manager.
		Button(manager.confirmPanelInfo.gameObject, "requestYesButton", manager.confirmPanelInfo.YesButtonPressed);
		Button(manager.confirmPanelInfo.gameObject, "requestNoButton", manager.HideConfirmPanelInfo);
	}

	static void FriendSearch(GameObject root)
	{
		// The search field stays; the view below it steps aside while a result shows.
		FriendSearchManager manager = root.AddComponent<FriendSearchManager>();
		manager.mainViewTransition = Window(root, "searchView", true);
		manager.playerIdLabel = Label(root, "playerId");
		manager.searchInput = Child(root, "searchInput").AddComponent<UIInput>();
		manager.searchLabel = Label(manager.searchInput.gameObject, "searchLabel");
		// The input writes its text into searchLabel.
		manager.searchInput.label = manager.searchLabel;
		// Submitting the field updates the search id, and the search itself runs from the button.
		EventDelegate.Add(manager.searchInput.onSubmit, manager.UpdateSearchId);
		Button(root, "searchButton", manager.SearchPressed);

		GameObject result = Child(root, "searchResult");
		FriendSearchInfo info = result.AddComponent<FriendSearchInfo>();
		info.searchedPlayerUi = Child(result, "searchedPlayer");
		info.iconTexture = Child(info.searchedPlayerUi, "foundIcon").AddComponent<UITexture>();
		info.nameLabel = Label(info.searchedPlayerUi, "foundName");
		info.levelLabel = Label(info.searchedPlayerUi, "foundLevel");
		info.lastLoginLabel = Label(info.searchedPlayerUi, "foundLastLogin");
		info.errorGO = Child(result, "searchError");
		// errorFeedback lives under errorGO, so it hides with it.
		Set(manager, "labelErrorFeedback", Label(info.errorGO, "errorFeedback"));
		info.friendUi = Child(result, "alreadyFriend");
		info.notFriendUi = Child(result, "notFriend");
		Button(info.notFriendUi, "sendRequestButton", manager.SendFriendRequest);
		// All four result parts start hidden.
		foreach (GameObject go in new[] { info.errorGO, info.searchedPlayerUi, info.friendUi, info.notFriendUi })
			go.SetActive(false);
		manager.searchInfoUI = info;
	}

	static FriendListInfo FriendInfo(GameObject go)
	{
		FriendListInfo info = go.AddComponent<FriendListInfo>();
		info.monsterTexture = Child(go, "monsterIcon").AddComponent<UITexture>();
		info.nameLabel = Label(go, "name");
		info.levelLabel = Label(go, "level");
		info.loginTimeLabel = Label(go, "loginTime");
		return info;
	}

	/// <summary>
	/// manager may be null, as it is for the friend list's delete panel.
	/// </summary>
	static FriendConfirmationPanelInfo ConfirmPanel(GameObject parent, string name, FriendConfirmationManager manager)
	{
		GameObject go = Child(parent, name);
		FriendConfirmationPanelInfo panel = go.AddComponent<FriendConfirmationPanelInfo>();
		panel.friendConfirmManager = manager;
		panel.panelInfo = FriendInfo(Child(go, "panelInfo"));
		panel.requestLabel = Label(go, "requestLabel");
		go.SetActive(false);
		return panel;
	}

	// ---- Menu: mailbox, options, data reset, account recovery ----

	static void Menu()
	{
		Scenes.UiCamera(null);
		GameObject root = Root("Menu");
		MenuManager menu = root.AddComponent<MenuManager>();
		// The monster info panel, which MenuManager closes on start.
		PartyScenes.MonsterInfo(root);
		Button(root, "recoverAccountButton", menu.OnClickRecoverAccount);

		ClearData clear = Child(root, "clearData").AddComponent<ClearData>();
		Button(clear.gameObject, "clearDataButton", clear.ClearLocalData);

		Options(Child(root, "options"));
		// Messages gets its own root, not a place under Menu.
		Messages(Root("Messages"));
	}

	static void Options(GameObject root)
	{
		OptionManager options = root.AddComponent<OptionManager>();
		options.bgmOnToggle = Toggle(root, "bgmOnToggle", options.UnMuteBGM);
		options.bgmOffToggle = Toggle(root, "bgmOffToggle", options.MuteBGM);
		options.sfxOnToggle = Toggle(root, "sfxOnToggle", options.UnMuteSFX);
		options.sfxOffToggle = Toggle(root, "sfxOffToggle", options.MuteSFX);
	}

	// A toggle whose click, once it has flipped, also runs the callback, as the option buttons were wired.
	static UIToggle Toggle(GameObject parent, string name, EventDelegate.Callback onClick)
	{
		GameObject go = Child(parent, name);
		UIToggle toggle = go.AddComponent<UIToggle>();
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, onClick);
		return toggle;
	}

	static void Messages(GameObject root)
	{
		MessageManager manager = root.AddComponent<MessageManager>();

		manager.messageList = Child(root, "messageList");
		manager.grid = Child(manager.messageList, "grid").AddComponent<UIGrid>();
		manager.scrollView = manager.grid.gameObject.AddComponent<UIScrollView>();
		Set(manager, "windowNoMessages", Window(root, "windowNoMessages", false));
		manager.hideMessageGO = Child(root, "messageButtons");
		manager.deleteAllMessageGO = Button(root, "deleteAllMessagesButton", manager.DeleteAllMessage).gameObject;

		GameObject templates = Child(root, "templates");
		manager.unreadButton = MessageButtonTemplate(templates, "unreadMessageButton");
		manager.readButton = MessageButtonTemplate(templates, "readMessageButton");
		// Only the read template gets ListPlace.
		manager.readButton.gameObject.AddComponent<ListPlace>();

		// The confirmations close when answered.
		manager.confirmDelete = Child(root, "confirmDelete");
		// Both Yes buttons run manager.ConfirmDelete, and only the No buttons differ.
		ConfirmButton(manager.confirmDelete, "confirmDeleteYesButton", manager.ConfirmDelete);
		ConfirmButton(manager.confirmDelete, "confirmDeleteNoButton", manager.CancelDelete);
		// The panel is wired, then hidden.
		manager.confirmDelete.SetActive(false);
		manager.confirmDeleteAll = Child(root, "confirmDeleteAll");
		ConfirmButton(manager.confirmDeleteAll, "confirmDeleteAllYesButton", manager.ConfirmDelete);
		ConfirmButton(manager.confirmDeleteAll, "confirmDeleteAllNoButton", manager.CancelDeleteAll);
		manager.confirmDeleteAll.SetActive(false);

		GameObject infoGo = Child(root, "messageInfo");
		MessageInfo info = infoGo.AddComponent<MessageInfo>();
		info.messageLabel = Label(infoGo, "messageBody");
		info.itemImage = Child(infoGo, "itemImage").AddComponent<UISprite>();
		info.itemLabel = Label(infoGo, "itemLabel");
		info.monsterIconHelper = Child(infoGo, "monsterIcon").AddComponent<IconHelper>();
		// lockLabel sits inside the lock button.
		info.lockLabel = Label(Button(infoGo, "lockMessageButton", info.UpdateLockMessage).gameObject, "lockLabel");
		info.deleteButton = Button(infoGo, "deleteMessageButton", info.DeleteMessage);
		// Back to the list.
		UIButton back = Button(infoGo, "messageBackButton", manager.UpdateMessages);
		// This is added after UpdateMessages, and NGUI runs an onClick list in order, so the list
		// refreshes before the info panel hides.
		EventDelegate.Add(back.onClick, () => infoGo.SetActive(false));
		manager.messageInfo = info;
		infoGo.SetActive(false);
	}

	static MessageButton MessageButtonTemplate(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		MessageButton button = go.AddComponent<MessageButton>();
		button.titleLabel = Label(go, "title");
		button.timeDifferenceLabel = Label(go, "age");
		button.lockObject = Child(go, "lock");
		EventDelegate.Add(go.AddComponent<UIButton>().onClick, button.MessagePressed);
		go.SetActive(false);
		return button;
	}

	static void ConfirmButton(GameObject panel, string name, EventDelegate.Callback onClick)
	{
		UIButton button = Button(panel, name, onClick);
		// The callback goes on first, so it runs before the panel hides.
		EventDelegate.Add(button.onClick, () => panel.SetActive(false));
	}

	// ---- Free magic stones and invites ----

	// The invite overlay has the invite buttons and both free-stone offers; the rate-us and like-us prompts one each.
	static void FreeStonesOverlay(string name, bool invites, bool likeUs, bool rateUs)
	{
		GameObject root = Overlay(name);
		FriendInviteManager manager = root.AddComponent<FriendInviteManager>();
		if (invites) {
			Button(root, "inviteByLineButton", manager.InviteByLine);
			Button(root, "inviteByMailButton", manager.InviteByMail);
			Button(root, "inviteBySmsButton", manager.InviteBySMS);
		}
		// Both free-stone objects are made in every variant, so these fields are set even where
		// the matching button isn't.
		manager.facebookMagicStoneGO = Child(root, "facebookMagicStone");
		manager.rateUsMagicStoneGO = Child(root, "rateUsMagicStone");
		if (likeUs)
			Button(root, "likeUsButton", manager.OpenFacebookPage);
		if (rateUs)
			Button(root, "rateUsButton", manager.OpenRateUsPage);
	}

	// ---- Helpers ----

	// An overlay's root: SceneInstance marks it for SceneManager.HideOverlay; it has its own UI camera and a close
	// button.
	static GameObject Overlay(string name)
	{
		GameObject root = OverlayRoot(name);
		SceneInstance instance = root.GetComponent<SceneInstance>();
		Button(root, "closeButton", instance.HideOverlay);
		return root;
	}

	// A panel with its enter and exit clips.
	static Gui_startTransition Transition(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		// The Animation starts with no clips, so the two names below must be clips in it by the
		// time the transition plays.
		go.AddComponent<Animation>();
		Gui_startTransition transition = go.AddComponent<Gui_startTransition>();
		transition.clipName1 = "anim_panelEnter";
		transition.clipName2 = "anim_panelExit";
		return transition;
	}

	static UILabel Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}
}
