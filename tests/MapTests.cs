// The map tab (JOBS.md J8 world map and quests, J9 events, J10 stamina, J24 helpers), run from the scene table against
// the stand-in server: area -> quest list -> helper list (GET /v1/helpers) -> confirmation -> use_stamina -> "Battle".
using System;
using System.IO;
using System.Text.Json.Nodes;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class MapTests
{
	// J8 start: the news overlay opens once per launch; once it is closed, an area that was reached since the last
	// visit is revealed, saved as visible and opened for the player.
	[Fact]
	public void MapRevealsANewAreaAfterTheNewsAndKeepsItVisible()
	{
		Begin();
		int id = CreatePlayer("Rin", 25, 10, ",\"stages_completed\":[{\"level\":1,\"quest_completed\":[0,1,2]},{\"level\":2,\"quest_completed\":[]}]");
		Launch(id);
		Assert.True(TestHost.IsActive("area0"));
		Assert.False(TestHost.IsActive("area1"));

		Press("notificationClose");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("questGrid/00") && Program.InputEnabled(), 20f));
		Assert.Equal("Misty Lake", GameObject.Find("questSelect").GetComponent<QuestSelect>().AreaNameLabel.text);
		Assert.Equal(MapScenes.AreaPositions[1], MapManager.Instance.avatar.transform.localPosition);
		Assert.True(LocalSaveManager.Instance.IsAreaVisible(1));
		Assert.Equal(1, LocalSaveManager.Instance.lastVisitedArea);

		Launch(id);
		Assert.True(TestHost.IsActive("area1"));
	}

	// A full monster box is pointed out as the quest list opens.
	[Fact]
	public void FullMonsterBoxIsPointedOutWithTheQuestList()
	{
		Begin();
		EnterMap(CreatePlayer("Rin", 25, 10, ",\"ally_box_capacity\":3"));
		Assert.False(TestHost.IsActive("CapacityFull"));
		Press("area0");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("questGrid/00") && TestHost.IsActive("CapacityFull"), 5f));
	}

	// J8 + J24: the whole way from an area to the battle. The friend comes first in the helper list; entering the
	// battle spends the stamina on the server, hands the helper to the battle and rewards its owner.
	[Fact]
	public void QuestHelperAndConfirmationEnterTheBattle()
	{
		Begin();
		int friend = CreatePlayer("Kai", 25, 10, "", 7);
		int id = CreatePlayer("Rin", 25, 10);
		TestHost.ServerPost("v1/players/" + id + "/friends", "{\"friends\":[" + friend + "]}");
		EnterMap(id);

		Press("area0");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("questGrid/00"), 5f));
		Assert.Equal("Ember Plains", GameObject.Find("questSelect").GetComponent<QuestSelect>().AreaNameLabel.text);
		Assert.Equal(1, GameObject.Find("questGrid").transform.childCount);
		Press("questGrid/00");

		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("helperGrid/00"), 10f));
		FriendButton helperButton = GameObject.Find("helperGrid/00").GetComponent<FriendButton>();
		Assert.Equal("Kai", helperButton.nameLabel.text);
		Assert.Equal("20 " + Localization.Get("GENERIC_POINTS"), helperButton.pointLabel.text);
		Press("helperGrid/00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("startBattle"), 5f));
		Assert.Equal("Plains Entrance", QuestConfirmation.Instance.levelNameLabel.text);
		// The helper's own monster level, not the previous battle's helper.
		Assert.Equal(Localization.Get("LEVEL_ABBREVIATE") + " 7", QuestConfirmation.Instance.helperMonsterLevel.text);

		Press("startBattle");
		Assert.True(TestHost.RunUntilScene("Battle", 20f));
		Assert.Equal(22, (int)Player(id)["stamina_points"].Number);
		Assert.Equal(22, DBManager.Instance.GetStaminaAmount());
		FriendHelperData helper = FriendHelperData.Instance;
		Assert.Equal(friend, helper.playerId);
		Assert.True(helper.isFriend);
		Assert.Equal(6, helper.monsterId);
		Assert.Equal(7, helper.monsterLevel);
		BattlePersistentData battle = BattlePersistentData.Instance;
		Assert.False(battle.isEvent);
		Assert.Equal(0, battle.areaId);
		Assert.Equal(0, battle.questId);
		Assert.Equal(10, (int)Player(friend)["friend_points"].Number);
	}

	// J10: too little stamina for the quest opens the insufficient-SP window instead of the helpers; its shop button
	// opens the refill. Without a magic stone the refill is not asked of the server; with one, the stamina is full.
	[Fact]
	public void TooLittleStaminaOffersARefillForAMagicStone()
	{
		Begin();
		int id = CreatePlayer("Rin", 2, 0);
		EnterMap(id);
		Press("area0");
		Press("questGrid/00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowInsufficientSP"), 5f));
		Assert.False(TestHost.IsActive("helperSelect"));
		// Closed and asked again at once, the window stays.
		Press("spCloseButton");
		Press("questGrid/00");
		TestHost.RunFor(2f);
		Assert.True(TestHost.IsActive("windowInsufficientSP"));

		Press("spShopButton");
		Press("recoverSpProceed");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowMagicStone"), 5f));
		Assert.Equal(2, (int)Player(id)["stamina_points"].Number);
		Press("magicStoneOk");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("RecoverSpOverlay"), 5f));

		// A stone bought meanwhile.
		TestHost.ServerPost("v1/players/" + id, "{\"magic_stones\":1}");
		DBManager.Instance.AddMagicStone(1);
		Press("questGrid/00");
		Press("spShopButton");
		Press("recoverSpProceed");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowResult"), 10f));
		Assert.Equal(31, DBManager.Instance.GetStaminaAmount());
		Assert.Equal(0, DBManager.Instance.GetMagicStoneAmount());
		Assert.Equal(31, (int)Player(id)["stamina_points"].Number);
		Assert.Equal(0, (int)Player(id)["magic_stones"].Number);
		Assert.Equal("31/31", MainController.Instance.currentSp.text);

		// Back on the map, the quest now goes on to the helpers.
		Press("recoverSpOk");
		Press("questGrid/00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("helperGrid/00"), 10f));
		Assert.Equal(Scenes.TabScenes[0], EngineHost.LoadedLevelName);
	}

	// When the server finds too little stamina (spent on another device), the insufficient-SP window shows, and a
	// later tap on the same map still starts the battle.
	[Fact]
	public void ServerRefusalShowsInsufficientSpAndALaterTapStillEnters()
	{
		Begin();
		int id = CreatePlayer("Rin", 25, 10);
		EnterMap(id);
		SetServerStamina(id, 0);
		Press("area0");
		Press("questGrid/00");
		Press("helperGrid/00");
		Press("startBattle");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowInsufficientSP"), 10f));
		Assert.Equal(Scenes.TabScenes[0], EngineHost.LoadedLevelName);

		SetServerStamina(id, 25);
		Press("spCloseButton");
		Press("startBattle");
		Assert.True(TestHost.RunUntilScene("Battle", 20f));
		Assert.Equal(22, (int)Player(id)["stamina_points"].Number);
	}

	// J9: the event area refreshes the player data, lists the running events with their bonus, then the event's
	// quests; the battle is entered with the event quest.
	[Fact]
	public void EventListLeadsToAnEventQuestBattle()
	{
		Begin();
		int id = CreatePlayer("Rin", 25, 10);
		EnterMap(id);
		Press("eventButton");
		Press("eventGrid/00");
		Assert.False(DBManager.Instance.NeedToRefreshTimeStampStatus());
		EventSelectButton eventButton = GameObject.Find("eventGrid/00").GetComponent<EventSelectButton>();
		Assert.Equal("Slime Festival", eventButton.titleLabel.text);
		Assert.Equal("Double gold in the Slime Festival!", eventButton.bonusLabel.text);
		Assert.True(eventButton.bonusLabel.gameObject.activeSelf);

		Press("eventQuestGrid/01");
		Press("helperGrid/00");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("startBattle"), 5f));
		Assert.Equal("Slime King", QuestConfirmation.Instance.levelNameLabel.text);
		Press("startBattle");
		Assert.True(TestHost.RunUntilScene("Battle", 20f));
		Assert.Equal(15, (int)Player(id)["stamina_points"].Number);
		Assert.True(BattlePersistentData.Instance.isEvent);
		Assert.Equal(0, BattlePersistentData.Instance.areaId);
		Assert.Equal(1, BattlePersistentData.Instance.questId);
	}

	// An event that has ended is not listed; the bonus of the next event still lands on that event's button. A bonus
	// for no event (area -1) is passed over.
	[Fact]
	public void EventBonusStaysWithItsEventWhenAnEarlierEventHasEnded()
	{
		JsonNode statics = JsonNode.Parse(File.ReadAllText(TestHost.StaticsPath));
		JsonNode ended = statics["events"][0].DeepClone();
		ended["end_time"] = "20000101000000000";
		statics["events"].AsArray().Insert(0, ended);
		statics["description_bonuses"][0]["area_id"] = 1;
		statics["description_bonuses"].AsArray().Add(JsonNode.Parse("{\"id\":3,\"type\":\"event\",\"area_id\":-1,\"description\":\"None\",\"is_activated\":true}"));
		string path = Path.Combine(Path.GetTempPath(), "statics-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, statics.ToJsonString());

		Begin(path);
		EnterMap(CreatePlayer("Rin", 25, 10));
		Press("eventButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("eventGrid/01"), 10f));
		Assert.False(TestHost.IsActive("eventGrid/00"));
		Assert.True(GameObject.Find("eventGrid/01").GetComponent<EventSelectButton>().bonusLabel.gameObject.activeSelf);
		File.Delete(path);
	}

	// J10: 400 s away give two points and leave 140 s to the next; then a point comes every 180 s of play, one cycle
	// after the last deadline even when a long frame passes it.
	[Fact]
	public void StaminaComesBackEveryCycleIncludingTimeAway()
	{
		Begin();
		int id = CreatePlayer("Rin", 25, 10, "", 1, DateTime.Now.AddSeconds(-400));
		EnterMap(id);
		Assert.Equal(27, DBManager.Instance.GetStaminaAmount());
		Assert.Equal("27/31", MainController.Instance.currentSp.text);
		Assert.StartsWith("02:", GameObject.Find("labelTimer").GetComponent<UILabel>().text);

		Assert.True(TestHost.RunUntil(() => DBManager.Instance.GetStaminaAmount() == 28, 141f));
		float first = Time.time;
		TestHost.RunFor(176f);
		Assert.Equal(28, DBManager.Instance.GetStaminaAmount());
		EngineHost.Step(8f);
		Assert.Equal(29, DBManager.Instance.GetStaminaAmount());
		Assert.True(TestHost.RunUntil(() => DBManager.Instance.GetStaminaAmount() == 30, 200f));
		Assert.InRange(Time.time - first, 359.5f, 360.5f);
		Assert.Equal("30/31", MainController.Instance.currentSp.text);
	}

	// ---- Helpers ----

	static void Begin(string statics = null)
	{
		TestHost.Begin(statics);
		Assert.True(TestHost.RunUntilScene("Title"));
	}

	// A player with three monsters (leader 6 at the given level, then 1 and 11), level 2, 31 SP at most; more adds
	// fields.
	static int CreatePlayer(string nickname, int stamina, int stones, string more = "", int leaderLevel = 1, DateTime? staminaTime = null)
	{
		string box = "{\"id\":-1,\"monster_id\":M,\"current_level\":L,\"current_exp\":0,\"extra_hp\":0,\"extra_attack\":0,\"extra_speed\":0,\"extra_luck\":0,\"is_lock\":false}";
		string body = "{\"nickname\":\"" + nickname + "\",\"level\":2,\"experience\":150,\"gold\":2000,\"magic_stones\":" + stones + ",\"max_friend_points\":1000,"
			+ "\"stamina_points\":" + stamina + ",\"max_stamina_points\":31,\"stamina_time_stamp\":\"" + Stamp(staminaTime ?? DateTime.Now) + "\","
			+ "\"ally_boxes\":[" + box.Replace("M", "6").Replace("L", leaderLevel.ToString()) + ","
			+ box.Replace("M", "1").Replace("L", "1") + "," + box.Replace("M", "11").Replace("L", "1") + "]" + more + "}";
		return (int)JSONObject.Parse(TestHost.ServerPost("v1/players", body))["id"].Number;
	}

	// The saved player launched up to the map tab, with the news overlay open. The helper of the battle before and
	// the battle flags are those of a new process.
	static void Launch(int id)
	{
		LocalSaveManager.Instance.SavePlayerId(id);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		LocalSaveManager.Instance.UpdateTutorialCompletion(1);
		TestHost.Relaunch();
		FriendHelperData.Instance.SetData(0, "", 0, false, 0, 0, 0, 0, 0, 0);
		BattlePersistentData.Instance.hasEngagedBattle = false;
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("notificationClose"), 5f));
	}

	// Launched, the news closed and the map sequence done.
	static void EnterMap(int id)
	{
		Launch(id);
		Press("notificationClose");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("notificationClose") && Program.InputEnabled(), 5f));
	}

	// A tap on the named object once it shows and input is on.
	static void Press(string name)
	{
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive(name) && Program.InputEnabled(), 10f), name + " never became clickable");
		TestHost.Click(name);
	}

	static JSONObject Player(int id)
	{
		return JSONObject.Parse(TestHost.ServerGet("v1/players/" + id));
	}

	static void SetServerStamina(int id, int stamina)
	{
		TestHost.ServerPost("v1/players/" + id, "{\"stamina_points\":" + stamina + ",\"stamina_time_stamp\":\"" + Stamp(DateTime.Now) + "\"}");
	}

	static string Stamp(DateTime time)
	{
		return time.ToString("yyyyMMddHHmmssfff");
	}
}
