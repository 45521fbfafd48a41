// Missions, messages, friends, the magic-stone shop, free stones and invites, options, data reset and account
// recovery (JOBS.md J21-J23, J25-J27, J31, J33), run from the scene table against the stand-in server: a player made
// on the server, loaded by the game up to the main screen, then the tab or the menu clicked as the player would.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

[Collection("Engine")]
public class SocialTests
{
	// J21: missions 7 (500 gold), 8 (50 friend points) and 9 (monster 11) are completed; each claim pays its own
	// reward. A claim that fails shows the error and gives the input back; the retry pays once.
	[Fact]
	public void ClaimedMissionsPayTheirRewardsOnTheServer()
	{
		int id = StartAtMain("Aki", "\"mission\":{\"id\":1,\"activated\":[0,1,2,3,4,5,6],\"completed\":[7,8,9],\"claimed\":[]}");
		OpenTab(2);

		OpenMission(7);
		Assert.Equal(Localization.Get("REWARD_GOLD_GAINED") + " x 500", Label("missionRewardName"));
		EngineHost.ServerUrl = TestHost.DeadUrl();
		TestHost.Click("acceptButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 10f));
		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("okButton");
		Assert.False(TestHost.IsActive("okErrorWindow"));
		Claim();
		JSONObject player = ServerPlayer(id);
		Assert.Equal(2500, (int)player["gold"].Number);
		Assert.Equal(10, (int)player["magic_stones"].Number);

		OpenMission(8);
		Claim();
		OpenMission(9);
		Assert.Equal(DBManager.Instance.GetMonsterName(11), Label("missionRewardName"));
		Claim();
		player = ServerPlayer(id);
		Assert.Equal(50, (int)player["friend_points"].Number);
		JSONArray boxes = player["ally_boxes"].Array;
		Assert.Equal(4, boxes.Length);
		Assert.Equal(11, (int)boxes[3].Obj["monster_id"].Number);
		Assert.Equal(new[] { 7, 8, 9 }, Ids(player["mission"].Obj["claimed"].Array));
		Assert.Equal(2500, DBManager.Instance.GetPlayerGold());

		// A claimed mission can't be claimed again.
		OpenMission(7);
		Assert.False(GameObject.Find("acceptButton").GetComponent<UIButton>().isEnabled);
	}

	// J21: the login-time missions complete once their days since the first launch have passed.
	[Fact]
	public void LoginTimeMissionsCompleteAfterTheirDays()
	{
		StartAtMain("Aki");
		LocalSaveManager.Instance.firstLoadTime = DBManager.Instance.GetFormattedTimeStamp(DateTime.Now.AddDays(-8));
		OpenTab(2);

		Assert.True(DBManager.Instance.IsMissionCompleted(5));
		Assert.True(DBManager.Instance.IsMissionCompleted(6));
		Assert.True(DBManager.Instance.IsMissionActivated(9));
		Assert.True(MissionButton(6).clearGO.activeSelf);
		Assert.False(MissionButton(9).clearGO.activeSelf);
	}

	// J22: opening the unread welcome message claims its 5 stones. A delete that fails reopens the message with
	// the error; the next one deletes it.
	[Fact]
	public void OpeningAMessageClaimsItsRewardThenItIsDeleted()
	{
		int id = StartAtMain("Aki");
		OpenMenu();

		TestHost.Click("00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("messageInfo"), 10f));
		Assert.Equal(Localization.Get("GENERIC_MAGIC_STONE") + " x 5", Label("itemLabel"));
		JSONObject player = ServerPlayer(id);
		Assert.Equal(15, (int)player["magic_stones"].Number);
		Assert.True(player["messages"].Array[0].Obj["is_claimed"].Boolean);
		Assert.Equal(15, DBManager.Instance.GetMagicStoneAmount());

		TestHost.Click("deleteMessageButton");
		EngineHost.ServerUrl = TestHost.DeadUrl();
		TestHost.Click("confirmDeleteYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 10f));
		Assert.True(TestHost.IsActive("messageInfo"));
		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("okButton");

		TestHost.Click("deleteMessageButton");
		TestHost.Click("confirmDeleteYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowNoMessages"), 10f));
		Assert.Equal(0, ServerPlayer(id)["messages"].Array.Length);
		Assert.Equal(15, (int)ServerPlayer(id)["magic_stones"].Number);
	}

	// J22: a monster message shows the monster it gives; a locked message can't be deleted and stays after
	// delete-all.
	[Fact]
	public void MonsterMessageShowsItsMonsterAndLockedMessagesSurviveDeleteAll()
	{
		int id = StartAtMain("Aki", "\"messages\":[{\"title\":\"Gift\",\"body\":\"A friend\\\\nfor you\",\"reward_type\":\"Monster\","
			+ "\"reward_id\":12,\"reward_amount\":1,\"is_claimed\":false,\"has_reward\":true}]");
		OpenMenu();

		TestHost.Click("01");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("messageInfo"), 10f));
		Assert.Equal(DBManager.Instance.GetMonsterName(12), Label("itemLabel"));
		Assert.Equal("A friend\nfor you", Label("messageBody"));
		Assert.Equal(12, (int)ServerPlayer(id)["ally_boxes"].Array[3].Obj["monster_id"].Number);

		TestHost.Click("lockMessageButton");
		Assert.Equal(Localization.Get("GENERIC_LOCK"), Label("lockLabel"));
		TestHost.Click("deleteMessageButton");
		Assert.False(TestHost.IsActive("confirmDelete"));

		TestHost.Click("messageBackButton");
		// A delete-all that fails shows the list again with the error.
		TestHost.Click("deleteAllMessagesButton");
		EngineHost.ServerUrl = TestHost.DeadUrl();
		TestHost.Click("confirmDeleteAllYesButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 10f));
		Assert.False(TestHost.IsActive("messageInfo"));
		Assert.True(TestHost.IsActive("00"));
		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("okButton");
		TestHost.Click("deleteAllMessagesButton");
		TestHost.Click("confirmDeleteAllYesButton");
		Assert.True(TestHost.RunUntil(() => ServerPlayer(id)["messages"].Array.Length == 1, 10f));
		Assert.Equal("Gift", ServerPlayer(id)["messages"].Array[0].Obj["title"].Str);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("readMessageButton1"), 5f));
		Assert.False(TestHost.IsActive("00"));
	}

	// J23: Aki finds Ren by his id and asks him; Ren accepts in his game, then deletes Aki again.
	[Fact]
	public void FriendRequestAcceptAndDeleteBetweenTwoPlayers()
	{
		int aki = StartAtMain("Aki");
		int ren = CreatePlayer("Ren", "");
		OpenTab(5);
		Search(ren);
		Assert.Equal("Ren", Label("foundName"));
		Assert.True(TestHost.IsActive("notFriend"));
		TestHost.Click("sendRequestButton");
		Assert.True(TestHost.RunUntil(() => ServerPlayer(ren)["friend_requests"].Array.Length == 1, 10f));
		Assert.Equal(aki, (int)ServerPlayer(ren)["friend_requests"].Array[0].Obj["id"].Number);

		StartAsPlayer(ren);
		OpenTab(5);
		TestHost.Click("requestInfo1/acceptButton");
		TestHost.Click("requestYesButton");
		Assert.True(TestHost.RunUntil(() => DBManager.Instance.IsFriend(aki), 10f));
		Assert.Equal(new[] { ren }, Ids(ServerPlayer(aki)["friends"].Array, "id"));
		Assert.Equal(new[] { aki }, Ids(ServerPlayer(ren)["friends"].Array, "id"));
		Assert.Equal(0, ServerPlayer(ren)["friend_requests"].Array.Length);
		Search(aki);
		Assert.True(TestHost.IsActive("alreadyFriend"));

		OpenTab(4);
		OpenTab(5);
		Assert.Equal("Aki", GameObject.Find("friendInfo1").GetComponent<FriendListInfo>().nameLabel.text);
		TestHost.Click("friendInfo1/deleteFriendButton");
		TestHost.Click("deleteFriendYesButton");
		Assert.True(TestHost.RunUntil(() => ServerPlayer(aki)["friends"].Array.Length == 0, 10f));
		Assert.Equal(0, ServerPlayer(ren)["friends"].Array.Length);
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("friendInfo1"), 5f));
	}

	// J23: the search refuses the player's own id and ids the server doesn't know.
	[Fact]
	public void FriendSearchRefusesOwnAndUnknownIds()
	{
		int id = StartAtMain("Aki");
		OpenTab(5);
		Assert.Equal(id.ToString("D8"), Label("playerId"));

		Search(id);
		Assert.Equal(FriendSearchErrorFeedback.SelfAdding, Label("errorFeedback"));
		Search(id + 100);
		Assert.Equal(FriendSearchErrorFeedback.InvalidPlayerId, Label("errorFeedback"));
		Assert.False(TestHost.IsActive("searchedPlayer"));
		// A later search that finds a player clears the error.
		Search(CreatePlayer("Ren", ""));
		Assert.True(TestHost.IsActive("searchedPlayer"));
		Assert.False(TestHost.IsActive("searchError"));
		// A failed search after it hides the player found.
		Search(id);
		Assert.False(TestHost.IsActive("searchedPlayer"));
		Assert.False(TestHost.IsActive("foundName"));
	}

	// J25: billing answers unpaid and nothing is credited; a purchase the test lets succeed credits its stones and
	// posts the new total. The stand-in store knows no price, so the shop keeps the scene's.
	[Fact]
	public void MagicStonesAreCreditedOnlyForAPaidPurchase()
	{
		int id = StartAtMain("Aki");
		OpenTab(4);
		OpenStoneShop();
		Assert.Equal(SocialScenes.InspectorPrice, Label("price"));
		Assert.Equal("Magic stones: 1", Label("title"));

		TestHost.Click("purchaseMagicStone_3");
		TestHost.RunFor(1f);
		Assert.True(TestHost.Logged("not paid"));
		Assert.Equal(10, DBManager.Instance.GetMagicStoneAmount());
		Assert.Equal(10, (int)ServerPlayer(id)["magic_stones"].Number);

		GoogleIAB.SetNextPurchaseSucceedsForTest();
		TestHost.Click("purchaseMagicStone_3");
		Assert.True(TestHost.RunUntil(() => (int)ServerPlayer(id)["magic_stones"].Number == 22, 10f));
		Assert.Equal(22, DBManager.Instance.GetMagicStoneAmount());

		TestHost.Click("closeButton");
		TestHost.RunFor(1f);
		OpenStoneShop();
		Assert.Equal(SocialScenes.InspectorPrice, Label("price"));
	}

	// J26: the like-us and rate-us offers each give one stone, once per install, also when pressed twice before the
	// server answers; invites open their apps.
	[Fact]
	public void LikeAndRateGiveOneStoneEachOnce()
	{
		int id = StartAtMain("Aki");
		TestHost.Click("freeMagicStoneButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("InviteOverlay"), 5f));
		TestHost.Click("inviteByMailButton");
		Assert.True(TestHost.Logged("Application.OpenURL: mailto:"));

		TestHost.Click("likeUsButton");
		TestHost.Click("likeUsButton");
		Assert.True(TestHost.Logged("Application.OpenURL: " + Constants.facebookAppPageUrl));
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("facebookMagicStone") && DBManager.Instance.GetMagicStoneAmount() == 11, 10f));
		TestHost.Click("likeUsButton");
		TestHost.Click("rateUsButton");
		TestHost.Click("rateUsButton");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("rateUsMagicStone") && DBManager.Instance.GetMagicStoneAmount() == 12, 10f));
		TestHost.RunFor(1f);
		Assert.Equal(12, DBManager.Instance.GetMagicStoneAmount());
		Assert.Equal(12, (int)ServerPlayer(id)["magic_stones"].Number);

		StartAsPlayer(id);
		OpenOverlay("RateUsOverlay");
		Assert.False(TestHost.IsActive("rateUsMagicStone"));
		TestHost.Click("rateUsButton");
		TestHost.RunFor(1f);
		Assert.Equal(12, (int)ServerPlayer(id)["magic_stones"].Number);
	}

	// J31: the sound options mute the channels, and the choice is kept for the next launch.
	[Fact]
	public void SoundOptionsAreKeptForTheNextLaunch()
	{
		int id = StartAtMain("Aki");
		OpenMenu();
		Assert.True(Toggle("bgmOnToggle") && !Toggle("bgmOffToggle"));

		TestHost.Click("bgmOffToggle");
		TestHost.Click("sfxOffToggle");
		TestHost.Click("sfxOnToggle");
		Assert.True(!Toggle("bgmOnToggle") && Toggle("bgmOffToggle"));
		Assert.True(Toggle("sfxOnToggle") && !Toggle("sfxOffToggle"));
		Assert.True(Channel("[BGM] Ch00").mute);

		StartAsPlayer(id);
		Assert.True(SoundManager.Instance.IsMutedBGM);
		Assert.True(Channel("[BGM] Ch01").mute);
		Assert.False(SoundManager.Instance.IsMutedSFX);
	}

	// J33: clearing the local data forgets the player; the next launch starts as a first run.
	[Fact]
	public void ClearedLocalDataStartsOverAsAFirstRun()
	{
		StartAtMain("Aki");
		OpenMenu();
		TestHost.Click("clearDataButton");
		Assert.Equal(-1, LocalSaveManager.Instance.GetPlayerId());
		Assert.Empty(LocalSaveManager.Instance.tutorialCompleted);

		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));
	}

	// J33: clearing the local data forgets the locked messages and boxes and the quests' collected drops, on the next
	// launch too.
	[Fact]
	public void ClearedLocalDataForgetsLocksAndCollectedDrops()
	{
		StartAtMain("Aki");
		OpenMenu();
		TestHost.Click("00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("messageInfo"), 10f));
		TestHost.Click("lockMessageButton");
		TestHost.Click("messageBackButton");
		LocalSaveManager save = LocalSaveManager.Instance;
		save.LockAllyBox(1);
		save.SaveNormalQuestCollectedReward(0, new List<int> { 1 }, new List<int>());
		save.SaveEventQuestCollectedReward(0, new List<int> { 1 }, new List<int>());
		Assert.NotEmpty(save.messageLocked);
		TestHost.Click("clearDataButton");

		TestHost.Relaunch();
		Assert.True(TestHost.RunUntilScene("Title"));
		save = LocalSaveManager.Instance;
		Assert.Empty(save.messageLocked);
		Assert.Empty(save.allyBoxIdLock);
		Assert.Empty(save.normalQuestCollectedRewardDrops);
		Assert.Empty(save.eventQuestCollectedRewardDrops);
	}

	// J27: "recover account" only tries a Facebook sign-in, which the stand-in refuses; the player stays.
	[Fact]
	public void RecoverAccountOnlyTriesFacebook()
	{
		int id = StartAtMain("Aki");
		OpenMenu();
		TestHost.Click("recoverAccountButton");
		Assert.True(TestHost.Logged("User is not logged in!"));
		Assert.Equal(id, LocalSaveManager.Instance.GetPlayerId());
	}

	// ---- Helpers ----

	static readonly string[] TabToggles = { "toggleMap", "toggleParty", "toggleMission", "toggleSummon", "toggleShop", "toggleFriend" };

	// A player made on the server (three monsters, 2000 gold, 10 stones), then loaded by the game.
	static int StartAtMain(string nickname, string extra = "")
	{
		TestHost.Begin();
		int id = CreatePlayer(nickname, extra);
		Assert.True(TestHost.RunUntilScene("Title"));
		StartAsPlayer(id);
		return id;
	}

	// The game launched again with this player's id saved, up to the main screen.
	static void StartAsPlayer(int id)
	{
		TestHost.RelaunchAs(id);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		TestHost.RunFor(1f);
	}

	static void OpenTab(int index)
	{
		TestHost.Click(TabToggles[index]);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[index], 10f));
		TestHost.RunFor(0.5f);
	}

	static void OpenMenu()
	{
		TestHost.Click("menuButton");
		Assert.True(TestHost.RunUntilScene(Scenes.MenuScene, 10f));
		TestHost.RunFor(0.5f);
	}

	// As MapManager's loaders open it when the battle count calls for it.
	static void OpenOverlay(string name)
	{
		SceneManager.Instance.LoadOverlay(name, 0.3f);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive(name), 5f));
	}

	static void OpenStoneShop()
	{
		TestHost.Click("magicStoneButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("ShopMagicStoneOverlay"), 5f));
		TestHost.RunFor(0.5f);
	}

	static MissionButton MissionButton(int missionId)
	{
		foreach (MissionButton button in UnityEngine.Object.FindObjectsOfType<MissionButton>())
			if (button.gameObject.activeInHierarchy && button.missionId == missionId)
				return button;
		return null;
	}

	static void OpenMission(int missionId)
	{
		Assert.True(TestHost.RunUntil(() => MissionButton(missionId) != null, 5f));
		TestHost.Click(MissionButton(missionId).gameObject.name);
		Assert.True(TestHost.IsActive("missionInfo"));
	}

	static void Claim()
	{
		TestHost.Click("acceptButton");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("missionInfo"), 10f));
	}

	static void Search(int playerId)
	{
		TestHost.Type("searchInput", playerId.ToString());
		TestHost.Click("searchButton");
		TestHost.RunFor(1f);
	}

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	static bool Toggle(string name) { return GameObject.Find(name).GetComponent<UIToggle>().value; }

	static AudioSource Channel(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }

	static int[] Ids(JSONArray array, string key = null)
	{
		var ids = new List<int>();
		for (int i = 0; i < array.Length; i++)
			ids.Add((int)(key == null ? array[i].Number : array[i].Obj[key].Number));
		return ids.ToArray();
	}
}
