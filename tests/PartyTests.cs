// The summon and party tabs (JOBS.md J13, J16, J17, J19, J30): summons, the team screen, the monster box and
// dictionary, the box-full prompt and the box expansion, from the start's scene table against the stand-in
// server. Drops are the start's drag of a selector slot onto a party slot (none while the slot's UIDragDropItem is
// off: NGUI starts no drag then).
using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

public class PartyTests
{
	const int SummonTab = 3, PartyTab = 1;

	// J13 + J30: a tip greets the summon tab; a rare summon for 5 stones posts the cost and the picked monster,
	// and the reveal shows the monster of the box the server added. The box is then full, so the prompt shows.
	[Fact]
	public void SummonWithMagicStonesRevealsTheServersMonster()
	{
		int id = Enter(10, 4, Box(1), Box(6), Box(11));
		OpenTab(SummonTab);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("tipWindow"), 5f));
		var titles = new List<string>();
		JSONArray tips = Statics()["tips"].Array;
		for (int i = 0; i < tips.Length; i++)
			titles.Add(tips[i].Obj["title_en"].Str);
		Assert.Contains(GameObject.Find("tipTitle").GetComponent<UILabel>().text, titles);
		TestHost.Click("tipOkButton");
		TestHost.RunFor(1.5f);
		Assert.False(TestHost.IsActive("tipWindow"));
		Assert.False(TestHost.IsActive("CapacityFull"));

		TestHost.Click("summonSegment2/summonButton");
		Assert.True(TestHost.IsActive("confirmSummonButton"));
		Assert.False(TestHost.IsActive("confirmShopButton"));
		TestHost.Click("confirmSummonButton");
		Assert.True(TestHost.RunUntil(() => TestHost.Logged("Server summoned monster id"), 10f));

		JSONObject player = ServerPlayer(id);
		Assert.Equal(5, (int)player["magic_stones"].Number);
		JSONArray boxes = player["ally_boxes"].Array;
		Assert.Equal(4, boxes.Length);
		int monster = (int)boxes[3].Obj["monster_id"].Number;
		Assert.True(TestHost.Logged("Server summoned monster id " + monster));
		Assert.True(TestHost.Logged("Local summoned monster id " + monster));
		Assert.Contains(monster, new[] { 3, 8, 13, 18, 23, 4, 9, 14, 19, 24, 5, 10, 15, 20, 25 });
		Assert.Equal(5, DBManager.Instance.GetMagicStoneAmount());
		Assert.Contains(monster, LocalSaveManager.Instance.allyDictionaryIds);

		// The banner follows the rarity (3-4 rare, 5 super rare); input stays off until the reveal's end event.
		TestHost.RunFor(5f);
		int rarity = (int)DBManager.Instance.GetMonsterData(monster)["rarity"].Number;
		Assert.True(TestHost.IsActive(rarity <= 4 ? "EN_rare" : "EN_superRare"));
		Assert.False(Program.InputEnabled());
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 2f));
		Assert.False(TestHost.IsActive("summonAnims"));
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("CapacityFull"), 2f));
	}

	// J13: too few stones offer the stone shop instead (overlay over the summon tab, shop tab lit); too few friend
	// points offer nothing, not the shop button the stone offer showed before. Nothing is posted.
	[Fact]
	public void SummonWithoutEnoughStonesOrPointsIsNotSent()
	{
		int id = Enter(4, 50, Box(1), Box(6), Box(11));
		OpenTab(SummonTab);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("tipWindow"), 5f));
		TestHost.Click("tipOkButton");
		TestHost.Click("summonSegment2/summonButton");
		Assert.True(TestHost.IsActive("confirmShopButton"));
		TestHost.Click("confirmCancelButton");
		TestHost.RunFor(1.5f);

		TestHost.Click("summonSegment1/summonButton");
		Assert.False(TestHost.IsActive("confirmSummonButton"));
		Assert.False(TestHost.IsActive("confirmShopButton"));
		TestHost.Click("confirmCancelButton");
		TestHost.RunFor(1.5f);

		TestHost.Click("summonSegment2/summonButton");
		Assert.False(TestHost.IsActive("confirmSummonButton"));
		TestHost.Click("confirmShopButton");
		Assert.True(TestHost.RunUntil(() => SceneManager.Instance.activeOverlay == "ShopMagicStoneOverlay", 5f));
		Assert.True(TestHost.RunUntil(() => Toggle("toggleShop").value, 2f));
		TestHost.RunFor(2f);
		Assert.Equal(Scenes.TabScenes[SummonTab], EngineHost.LoadedLevelName);
		Assert.Equal(4, (int)ServerPlayer(id)["magic_stones"].Number);
		Assert.Equal(3, ServerPlayer(id)["ally_boxes"].Array.Length);
	}

	// J19: a full box shows the prompt on the summon tab; its expand button opens the expansion (shop tab lit),
	// which costs a stone for five more places and closes; the prompt doesn't come back. Without a stone nothing
	// is asked of the server.
	[Fact]
	public void FullBoxPromptLeadsToExpansionForAMagicStone()
	{
		int id = Enter(1, 3, Box(1), Box(6), Box(11));
		OpenTab(SummonTab);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("CapacityFull"), 5f));
		TestHost.Click("capacityExpandButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("expandWindow"), 5f));
		Assert.Equal("ExpandPartyOverlay", SceneManager.Instance.activeOverlay);
		Assert.True(TestHost.RunUntil(() => Toggle("toggleShop").value && !TestHost.IsActive("CapacityFull"), 2f));
		Assert.True(TestHost.RunUntil(() => Program.InputEnabled() && TestHost.IsActive("expandSufficientText"), 2f));

		TestHost.Click("expandProceedButton");
		Assert.True(TestHost.RunUntil(() => !TestHost.IsActive("expandWindow"), 5f));
		JSONObject player = ServerPlayer(id);
		Assert.Equal(8, (int)player["ally_box_capacity"].Number);
		Assert.Equal(0, (int)player["magic_stones"].Number);
		Assert.Equal(8, DBManager.Instance.GetAllyBoxCapacity());
		TestHost.RunFor(2f);
		Assert.False(TestHost.IsActive("CapacityFull"));
		Assert.True(Toggle("toggleSummon").value);
		// No offer was picked, so the summon confirmation stays closed.
		Assert.False(TestHost.IsActive("confirmCancelButton"));

		SceneManager.Instance.LoadOverlay("ExpandPartyOverlay", 0.3f);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("expandInsufficientText"), 5f));
		TestHost.Click("expandProceedButton");
		TestHost.RunFor(2f);
		Assert.True(TestHost.IsActive("expandWindow"));
		Assert.Equal(8, (int)ServerPlayer(id)["ally_box_capacity"].Number);
	}

	// J16: a monster dropped into a party enables confirm; a failed save keeps the change to retry; the saved
	// parties come back on the next launch. The selector refuses the shown party's members only (locked monsters
	// may join a party).
	[Fact]
	public void TeamUpSavesThePartiesAndReadsThemBack()
	{
		int id = Enter(10, 50, Box(1), Box(6), Box(11), Box(16), Box(21));
		int[] box = BoxIds(id);
		LocalSaveManager.Instance.LockAllyBox(box[4]);
		OpenTeamUp();
		TeamUpManager team = TeamUpManager.Instance;
		Assert.Equal("1 / 5", team.currentPartyLabel.text);
		Assert.False(team.confirmButton.isEnabled);
		Assert.Equal(new[] { false, false, false, true, true }, Draggable(box));
		Assert.Equal(Localization.Get("SELECTOR_REASON_IN_PARTY"), Slot(box[0]).disableLabel.text);

		Assert.True(Drop(box[3], team.slotManagers[0].dropContainers[0].name));
		Assert.Equal(new[] { box[3], box[1], box[2] }, team.slotManagers[0].boxIds.ToArray());
		Assert.True(team.confirmButton.isEnabled);
		Assert.Equal(new[] { true, false, false, false, true }, Draggable(box));
		Assert.Equal((DBManager.Instance.GetHealthFromBoxId(box[3]) + DBManager.Instance.GetHealthFromBoxId(box[1]) + DBManager.Instance.GetHealthFromBoxId(box[2])).ToString(), team.totalHealth.text);

		EngineHost.ServerUrl = TestHost.DeadUrl();
		TestHost.Click("teamUpConfirmButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 20f));
		TestHost.Click("okButton");
		Assert.True(team.confirmButton.isEnabled);
		EngineHost.ServerUrl = TestHost.ServerUrl;
		Assert.True(TestHost.RunUntil(() => Program.InputEnabled(), 5f));
		TestHost.Click("teamUpConfirmButton");
		Assert.True(TestHost.RunUntil(() => !team.confirmButton.isEnabled, 10f));
		Assert.Equal(new[] { box[3], box[1], box[2] }, Party(ServerPlayer(id), 0));
		Assert.Equal(new[] { box[0], box[1], box[2] }, Party(ServerPlayer(id), 1));

		// The second party still holds the first three.
		team.centerOnChild.centeredObject = team.slotManagers[1].gameObject;
		team.centerOnChild.Recenter();
		Assert.Equal("2 / 5", team.currentPartyLabel.text);
		Assert.Equal(new[] { false, false, false, true, true }, Draggable(box));

		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		OpenTeamUp();
		Assert.Equal(new[] { box[3], box[1], box[2] }, TeamUpManager.Instance.slotManagers[0].boxIds.ToArray());
	}

	// J17: 30 a page; the sort order and the lock (kept locally) show on the icons; viewing a monster marks it
	// seen. Its EXP bar spans its level (level 1: 0 up to the level-1 total, 3 EXP for rarity 1).
	[Fact]
	public void MonsterBoxPagesSortsAndLocks()
	{
		var boxes = new List<string>();
		for (int i = 0; i < 32; i++)
			boxes.Add(Box(1 + i % 25, 1 + i % 7));
		boxes[0] = Box(11, 1, 1);
		int id = Enter(10, 50, boxes.ToArray());
		int[] box = BoxIds(id);
		OpenOverlay("btnMonsterBox");
		MonsterBoxManager manager = MonsterBoxManager.Instance;
		Assert.Equal("32/50", manager.monsterCountLabel.text);
		Assert.Equal("/02", manager.totalPageLabel.text);
		Assert.Equal(30, ActiveIcons().Count);
		TestHost.Click("boxSortButton");
		TestHost.Click("boxSortByLv");
		Assert.False(TestHost.IsActive("boxSortOrder"));
		Assert.Equal("LV 7", ActiveIcons()[0].level.text);
		TestHost.Click("boxRightButton");
		TestHost.Click("boxRightButton");
		Assert.Equal("02", manager.currentPageLabel.text);
		Assert.Equal(2, ActiveIcons().Count);

		// The last: the level-1 monster with 1 EXP, locked from its info panel.
		IconHelper icon = ActiveIcons()[1];
		Assert.Equal(box[0], icon.id);
		Assert.True(icon.labelNew.activeSelf);
		Click(icon.gameObject);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("monsterInfoWindow"), 5f));
		Assert.Equal(1f / 3f, GameObject.Find("monsterInfoExpBar").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal("1 / 3", GameObject.Find("monsterInfoNextExp").GetComponent<UILabel>().text);
		TestHost.Click("monsterInfoLock");
		Assert.True(LocalSaveManager.Instance.IsAllyBoxLocked(box[0]));
		TestHost.Click("monsterInfoCloseButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("boxSortButton"), 3f));

		// Locked first.
		TestHost.Click("boxSortButton");
		TestHost.Click("boxSortByFavourite");
		TestHost.Click("boxLeftButton");
		Assert.Equal("01", manager.currentPageLabel.text);
		icon = ActiveIcons()[0];
		Assert.Equal(box[0], icon.id);
		Assert.True(icon.lockIconHelper.transform.Find("iconLock").gameObject.activeSelf);
		Assert.False(icon.labelNew.activeSelf);
		Assert.False(ServerPlayer(id)["ally_boxes"].Array[0].Obj["is_lock"].Boolean);
	}

	// J17: the dictionary lists every monster, 25 a page; only the acquired ones (those the box has held) open their
	// info (no lock there).
	[Fact]
	public void DictionaryShowsAcquiredMonstersOnly()
	{
		Enter(10, 50, Box(1), Box(6), Box(30));
		OpenOverlay("btnDictionary");
		MonsterBoxManager manager = MonsterBoxManager.Instance;
		int total = Statics()["monsters"].Array.Length;
		Assert.Equal("03/" + total.ToString("D2"), manager.monsterCountLabel.text);
		List<IconHelper> icons = ActiveIcons();
		Assert.Equal(25, icons.Count);
		Assert.Equal(1, icons[0].id);
		Assert.True(icons[0].collider.enabled);
		Assert.False(icons[1].collider.enabled);
		Click(icons[1].gameObject);
		TestHost.RunFor(1f);
		Assert.False(TestHost.IsActive("monsterInfoWindow"));
		TestHost.Click("boxRightButton");
		icons = ActiveIcons();
		Assert.Equal(total - 25, icons.Count);
		Assert.True(icons.Find(i => i.id == 30).collider.enabled);

		Click(icons.Find(i => i.id == 30).gameObject);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("monsterInfoWindow"), 5f));
		Assert.False(TestHost.IsActive("monsterInfoLock"));
		Assert.False(TestHost.IsActive("monsterInfoExp"));
	}

	// J13: with 150 friend points the first offer (100 points) is summoned: the server spends the points and adds a
	// monster of the normal odds; the reveal ends by itself and gives input back.
	[Fact]
	public void SummonWithFriendPointsSpendsThemForANormalMonster()
	{
		TestHost.Begin();
		int id = CreatePlayer("Rin", "\"friend_points\":150");
		Assert.True(TestHost.RunUntilScene("Title"));
		TestHost.RelaunchAs(id);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		OpenTab(SummonTab);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("tipWindow"), 5f));
		TestHost.Click("tipOkButton");
		TestHost.RunFor(1.5f);

		TestHost.Click("summonSegment1/summonButton");
		TestHost.Click("confirmSummonButton");
		Assert.True(TestHost.RunUntil(() => TestHost.Logged("Server summoned monster id"), 10f));
		JSONObject player = ServerPlayer(id);
		Assert.Equal(50, (int)player["friend_points"].Number);
		Assert.Equal(50, DBManager.Instance.GetFriendPointAmount());
		JSONArray boxes = player["ally_boxes"].Array;
		Assert.Equal(4, boxes.Length);
		Assert.Contains((int)boxes[3].Obj["monster_id"].Number, new[] { 1, 6, 11, 16, 21, 2, 7, 12, 17, 22, 37, 3, 8, 13, 18, 23 });
		Assert.False(Program.InputEnabled());
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 10f));
		Assert.False(TestHost.IsActive("summonAnims"));
	}

	// ---- Helpers ----

	static string Box(int monster, int level = 1, int exp = 0)
	{
		return "{\"id\":-1,\"monster_id\":" + monster + ",\"current_level\":" + level + ",\"current_exp\":" + exp
			+ ",\"extra_hp\":0,\"extra_attack\":0,\"extra_speed\":0,\"extra_luck\":0,\"is_lock\":false}";
	}

	// A player with those boxes (parties: the first three), loaded as the start does, on the map tab.
	static int Enter(int stones, int capacity, params string[] boxes)
	{
		TestHost.Begin();
		string body = "{\"nickname\":\"Rin\",\"level\":2,\"experience\":150,\"gold\":2000,\"magic_stones\":" + stones
			+ ",\"ally_box_capacity\":" + capacity + ",\"stamina_points\":25,\"max_stamina_points\":31,\"stamina_time_stamp\":\""
			+ DateTime.Now.ToString("yyyyMMddHHmmssfff") + "\",\"ally_boxes\":[" + string.Join(",", boxes) + "]}";
		int id = (int)JSONObject.Parse(TestHost.ServerPost("v1/players", body))["id"].Number;
		Assert.True(TestHost.RunUntilScene("Title"));
		TestHost.RelaunchAs(id);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		return id;
	}

	static void OpenTab(int tab)
	{
		string[] toggles = { "toggleMap", "toggleParty", "toggleMission", "toggleSummon", "toggleShop", "toggleFriend" };
		Assert.True(TestHost.RunUntil(() => Program.InputEnabled() && TestHost.IsActive(toggles[tab]), 10f));
		TestHost.Click(toggles[tab]);
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[tab], 10f));
		TestHost.RunFor(1f);
	}

	static void OpenOverlay(string button)
	{
		OpenTab(PartyTab);
		Assert.True(TestHost.RunUntil(() => Program.InputEnabled(), 5f));
		TestHost.Click(button);
		TestHost.RunFor(1.5f);
	}

	static void OpenTeamUp()
	{
		OpenOverlay("btnTeamUp");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("Team Up Overlay") && UIMonsterSelector.Instance.gameObject.activeSelf, 5f));
	}

	static UIToggle Toggle(string name)
	{
		return GameObject.Find(name).GetComponent<UIToggle>();
	}

	// An NGUI click on that object (dropped while input is off).
	static void Click(GameObject target)
	{
		if (Program.InputEnabled())
			EngineHost.Click(target);
		EngineHost.Step();
	}

	static bool[] Draggable(int[] boxIds)
	{
		return Array.ConvertAll(boxIds, b => Slot(b).GetComponent<UIDragDropItem>().enabled);
	}

	static List<IconHelper> ActiveIcons()
	{
		var icons = new List<IconHelper>();
		foreach (IconHelper icon in MonsterBoxManager.Instance.monsterIcons)
			if (icon.gameObject.activeSelf)
				icons.Add(icon);
		return icons;
	}

	static int[] BoxIds(int id)
	{
		JSONArray boxes = ServerPlayer(id)["ally_boxes"].Array;
		int[] ids = new int[boxes.Length];
		for (int i = 0; i < ids.Length; i++)
			ids[i] = (int)boxes[i].Obj["id"].Number;
		return ids;
	}

	static int[] Party(JSONObject player, int index)
	{
		JSONArray ids = player["parties"].Array[index].Obj["monster_box_id"].Array;
		int[] result = new int[ids.Length];
		for (int i = 0; i < result.Length; i++)
			result[i] = (int)ids[i].Number;
		return result;
	}

	static JSONObject Statics()
	{
		return JSONObject.Parse(File.ReadAllText(TestHost.StaticsPath));
	}
}
