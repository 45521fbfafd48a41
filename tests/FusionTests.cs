// Fusion, evolution, evolution items and selling (JOBS.md J14, J15, J18): the overlays opened over the party tab,
// monsters dragged from the shared selector onto the screens' slots (the start's drag: none from a slot whose drag
// is off), and the requests checked on the stand-in server.
using System;
using System.IO;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static TestHost;

[Collection("Engine")]
public class FusionTests
{
	// J14: the base (monster 26, level 1) takes a water material (100 exp) and a fire one (200, x1.5 for the same
	// element). With the odds set to "Big" every time, the gain is 1.5 x 400 = 600.
	[Fact]
	public void FusionSpendsMaterialsAndGoldAndAppliesTheSuccessType()
	{
		string statics = StaticsWith("\"Normal\", \"chances\": 0.8", "\"Normal\", \"chances\": 0.0", "\"Big\", \"chances\": 0.15", "\"Big\", \"chances\": 1.0");
		int id = EnterParty(Boxes(Box(26, exp: 2), Box(28, extraHp: 5), Box(27, extraLuck: 2)), 2000, statics: statics);
		int[] boxIds = BoxIds();
		OpenOverlay("Fusion");

		Drop(boxIds[3], "fusionBase");
		// Level 1 spans 0..3 exp: 2 exp fill two thirds of the bar.
		Assert.Equal(2f / 3f, GameObject.Find("barEXP").GetComponent<UISprite>().fillAmount, 3);
		// A long press shows the base's info (its exp bar too), closing it brings the screen back.
		GameObject baseSlot = GameObject.Find("fusionBase");
		baseSlot.SendMessage("OnPress", true);
		TestHost.RunFor(1f);
		baseSlot.SendMessage("OnPress", false);
		TestHost.RunFor(1f);
		Assert.True(TestHost.IsActive("monsterInfoWindow"));
		Assert.False(UIMonsterSelector.Instance.gameObject.activeSelf);
		Assert.Equal(2f / 3f, UIMonsterInfoHelper.Instance.GetComponentInChildren<MonsterBoxEXPViewHandler>().GetComponentInChildren<UISprite>().fillAmount, 3);
		TestHost.Click("monsterInfoCloseButton");
		Assert.True(UIMonsterSelector.Instance.gameObject.activeSelf);
		Drop(boxIds[4], "fusionMaterial1");
		Drop(boxIds[5], "fusionMaterial2");
		Assert.Equal("400", Label("experienceToAddLabel"));
		Assert.Equal("200", Label("priceToPayLabel"));

		TestHost.Click("fuseButton");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("labelBig"), 10f));
		// The result bar starts from the base's share of level 1.
		TestHost.RunFor(1f);
		Assert.Equal(2f / 3f, FusionResultViewHandler.Instance.GetComponentInChildren<UISprite>().fillAmount, 3);
		JSONObject player = ServerPlayer(id);
		Assert.Equal(1800, (int)player["gold"].Number);
		JSONArray boxes = player["ally_boxes"].Array;
		Assert.Equal(4, boxes.Length);
		JSONObject fused = boxes[3].Obj;
		Assert.Equal(boxIds[3], (int)fused["id"].Number);
		Assert.Equal(602, (int)fused["current_exp"].Number);
		Assert.Equal(8, (int)fused["current_level"].Number);
		Assert.Equal(5, (int)fused["extra_hp"].Number);
		Assert.Equal(2, (int)fused["extra_luck"].Number);

		// The cinematic ends (its end event gives input back); the slots are empty and the label shows the gold left.
		Assert.False(Program.InputEnabled());
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 5f));
		Assert.Equal("1800", Label("currentGoldLabel"));
		Assert.Equal("0", Label("experienceToAddLabel"));
		Assert.Equal(4, UIMonsterSelector.Instance.idSortData.Count);
		File.Delete(statics);
	}

	// The max-level warning (deny takes the base back), party members and locked monsters as materials once a base
	// is set, the gold check on the running price, and the warning before rare materials (rarity > 3) are used up.
	[Fact]
	public void FusionWarnsAndRefusesWhatItMayNotUse()
	{
		int id = EnterParty(Boxes(Box(29, level: 20), Box(26), Box(28), Box(4), Box(30)), 150);
		int[] boxIds = BoxIds();
		LocalSaveManager.Instance.LockAllyBox(boxIds[7]);
		OpenOverlay("Fusion");
		Assert.True(Slot(boxIds[0]).IsDraggable);
		Assert.True(Slot(boxIds[7]).IsDraggable);

		Drop(boxIds[3], "fusionMaterial1");
		Assert.True(TestHost.IsActive("windowWarningMaxLevel"));
		TestHost.Click("maxLevelDenyButton");
		Assert.Equal(Constants.defaultId, GameObject.Find("fusionBase").GetComponent<FusionBaseDropContainer>().boxId);

		Drop(boxIds[4], "fusionBase");
		Assert.False(Drop(boxIds[0], "fusionMaterial1"));
		Assert.Equal(Localization.Get("SELECTOR_REASON_IN_PARTY"), Slot(boxIds[0]).disableLabel.text);
		Assert.False(Drop(boxIds[7], "fusionMaterial1"));
		Assert.Equal(Localization.Get("SELECTOR_REASON_LOCKED"), Slot(boxIds[7]).disableLabel.text);

		// 100 gold a material for a level-1 base: the second one is more than the player has.
		Drop(boxIds[5], "fusionMaterial1");
		Assert.True(GameObject.Find("fuseButton").GetComponent<UIButton>().isEnabled);
		Drop(boxIds[6], "fusionMaterial2");
		Assert.Equal("200", Label("priceToPayLabel"));
		Assert.False(GameObject.Find("fuseButton").GetComponent<UIButton>().isEnabled);
		TestHost.Click("fuseButton");
		TestHost.RunFor(2f);
		Assert.Equal(8, ServerPlayer(id)["ally_boxes"].Array.Length);

		// A short press takes the first material out again; the rare one is left.
		GameObject material = GameObject.Find("fusionMaterial1");
		material.SendMessage("OnPress", true);
		material.SendMessage("OnPress", false);
		Assert.Equal("100", Label("priceToPayLabel"));
		TestHost.Click("fuseButton");
		Assert.True(TestHost.IsActive("windowWarningHighRarity"));
		TestHost.Click("highRarityDenyButton");
		TestHost.RunFor(2f);
		Assert.Equal(150, (int)ServerPlayer(id)["gold"].Number);

		TestHost.Click("fuseButton");
		TestHost.Click("highRarityProceedButton");
		TestHost.RunFor(2f);
		JSONObject player = ServerPlayer(id);
		Assert.Equal(50, (int)player["gold"].Number);
		Assert.Equal(7, player["ally_boxes"].Array.Length);
		Assert.DoesNotContain(boxIds[6], Enumerable.Range(0, 7).Select(i => (int)player["ally_boxes"].Array[i].Obj["id"].Number));
	}

	// J15: a monster at its max level with the items and 1000 gold evolves into the next form, back at level 1.
	[Fact]
	public void EvolutionSpendsItemsAndGoldAndChangesTheMonster()
	{
		int id = EnterParty(Box(1, level: 10, extraHp: 3), 1500, Items(1, 3));
		int boxId = BoxIds()[3];
		OpenOverlay("Evolution");

		Drop(boxId, "evolutionBase");
		TestHost.RunFor(1f);
		Assert.Equal("1000", Label("goldNeeded"));
		Assert.True(GameObject.Find("evolveButton").GetComponent<UIButton>().isEnabled);
		TestHost.Click("evolveButton");
		TestHost.RunFor(2f);

		JSONObject player = ServerPlayer(id);
		Assert.Equal(500, (int)player["gold"].Number);
		Assert.Equal(1, ItemAmount(player, 1));
		JSONObject evolved = player["ally_boxes"].Array[3].Obj;
		Assert.Equal(boxId, (int)evolved["id"].Number);
		Assert.Equal(2, (int)evolved["monster_id"].Number);
		Assert.Equal(1, (int)evolved["current_level"].Number);
		Assert.Equal(3, (int)evolved["extra_hp"].Number);

		// The animation cleared the screen; its end gives input back.
		Assert.False(TestHost.IsActive("containerResult"));
		Assert.False(Program.InputEnabled());
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 5f));
		Assert.Equal("500", Label("currentGoldLabel"));
	}

	// Below the max level, or without the items, the evolve button stays off; a final form can't be dragged. Party
	// members may evolve.
	[Fact]
	public void EvolutionNeedsMaxLevelAndItemsAndAnotherForm()
	{
		int id = EnterParty(Boxes(Box(6, exp: 2), Box(11, level: 10), Box(3, level: 30)), 5000, Items(2, 5));
		int[] boxIds = BoxIds();
		OpenOverlay("Evolution");
		Assert.True(Slot(boxIds[0]).IsDraggable);
		Assert.False(Drop(boxIds[5], "evolutionBase"));
		Assert.Equal(Localization.Get("SELECTOR_REASON_FINAL_FORM"), Slot(boxIds[5]).disableLabel.text);

		Drop(boxIds[3], "evolutionBase");
		TestHost.RunFor(1f);
		Assert.True(TestHost.IsActive("containerResult"));
		Assert.False(GameObject.Find("evolveButton").GetComponent<UIButton>().isEnabled);
		// Level 1 spans 0..3 exp: 2 exp fill two thirds of the bar.
		Assert.Equal(2f / 3f, GameObject.Find("baseBarEXP").GetComponent<UISprite>().fillAmount, 3);

		Drop(boxIds[4], "evolutionBase");
		TestHost.RunFor(1f);
		Assert.False(GameObject.Find("evolveButton").GetComponent<UIButton>().isEnabled);
		Assert.False(GameObject.Find("evolutionItem1").GetComponent<EvolutionSetupMaterialUi>().tickGO.activeSelf);
		TestHost.Click("evolveButton");
		TestHost.RunFor(2f);
		Assert.Equal(5000, (int)ServerPlayer(id)["gold"].Number);
	}

	// J15: the evolution items; a crystal is made from three shards, once the tips (tutorial step 9) are read.
	[Fact]
	public void TransmuteTurnsMaterialsIntoTheItem()
	{
		int id = EnterParty(Box(26), 100, Items(1, 4));
		OpenOverlay("EvolutionItem");
		for (int i = 0; i < 4; i++)
			TestHost.Click("dialogHelper");
		Assert.False(TestHost.IsActive("dialogHelper"));
		Assert.Contains(9, LocalSaveManager.Instance.tutorialCompleted);

		// A shard is made from nothing else: no panel.
		TestHost.Click("Gui_button_evoItem1");
		Assert.False(TestHost.IsActive("transmute"));
		TestHost.Click("Gui_button_evoItem6");
		Assert.True(GameObject.Find("transmuteButton").GetComponent<UIButton>().isEnabled);
		TestHost.Click("transmuteButton");
		TestHost.RunFor(2f);

		JSONObject player = ServerPlayer(id);
		Assert.Equal(1, ItemAmount(player, 1));
		Assert.Equal(1, ItemAmount(player, 6));
		Assert.False(GameObject.Find("transmuteButton").GetComponent<UIButton>().isEnabled);
		TestHost.Click("transmuteCloseButton");
		Assert.Equal("1", GameObject.Find("Gui_button_evoItem6").GetComponent<EvolutionItemInstance>().amountLabel.text);
	}

	// J18: the price is sell_price x level for each monster; party members, locked and queued monsters can't be
	// dragged to the slots.
	[Fact]
	public void SellingGivesGoldAndRefusesPartyAndLockedMonsters()
	{
		int id = EnterParty(Boxes(Box(26, level: 2), Box(37), Box(28)), 1000);
		int[] boxIds = BoxIds();
		LocalSaveManager.Instance.LockAllyBox(boxIds[5]);
		OpenOverlay("Sell");
		Assert.False(Drop(boxIds[0], "sellSlot1"));
		Assert.Equal(Localization.Get("SELECTOR_REASON_IN_PARTY"), Slot(boxIds[0]).disableLabel.text);
		Assert.False(Drop(boxIds[5], "sellSlot1"));
		Assert.Equal(Localization.Get("SELECTOR_REASON_LOCKED"), Slot(boxIds[5]).disableLabel.text);

		Drop(boxIds[3], "sellSlot1");
		Assert.False(Drop(boxIds[3], "sellSlot2"));
		Drop(boxIds[4], "sellSlot2");
		Assert.Equal("2/ 10", Label("totalMonsterLabel"));
		Assert.Equal(700, SellManager.Instance.goldEarned);
		Assert.Equal("Total: 700 gold", Label("goldEarnedLabel"));

		TestHost.Click("sellButton");
		TestHost.RunFor(2f);
		JSONObject player = ServerPlayer(id);
		Assert.Equal(1700, (int)player["gold"].Number);
		Assert.Equal(4, player["ally_boxes"].Array.Length);
		Assert.Equal(1700, DBManager.Instance.GetPlayerGold());
		Assert.Equal("0/ 10", Label("totalMonsterLabel"));
		Assert.Equal(4, UIMonsterSelector.Instance.idSortData.Count);
	}

	// ---- Helpers ----

	// A player whose party 0 is monsters 1, 6 and 11, then the given boxes, loaded as the start does, on the party
	// tab. Every tutorial step but the evolution-item tips (9) is done.
	static int EnterParty(string boxes, int gold, string items = null, string statics = null)
	{
		TestHost.Begin(statics);
		string body = "{\"nickname\":\"Rin\",\"level\":5,\"gold\":" + gold + ",\"magic_stones\":10,\"max_friend_points\":1000,"
			+ "\"stamina_points\":25,\"max_stamina_points\":31,\"ally_boxes\":[" + Boxes(Box(1), Box(6), Box(11)) + "," + boxes + "]"
			+ (items == null ? "" : ",\"owned_evolution_items\":[" + items + "]") + "}";
		int id = (int)JSONObject.Parse(TestHost.ServerPost("v1/players", body))["id"].Number;
		Assert.True(TestHost.RunUntilScene("Title"));
		LocalSaveManager.Instance.SavePlayerId(id);
		for (int step = 0; step <= 8; step++)
			LocalSaveManager.Instance.UpdateTutorialCompletion(step);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0]));
		Assert.True(TestHost.RunUntil(Program.InputEnabled, 10f));
		TestHost.Click("toggleParty");
		Assert.True(TestHost.RunUntilScene("Party", 10f));
		return id;
	}

	static string Box(int monsterId, int level = 1, int exp = 0, int extraHp = 0, int extraLuck = 0)
	{
		return "{\"id\":-1,\"monster_id\":" + monsterId + ",\"current_level\":" + level + ",\"current_exp\":" + exp + ",\"extra_hp\":" + extraHp
			+ ",\"extra_attack\":0,\"extra_speed\":0,\"extra_luck\":" + extraLuck + ",\"is_lock\":false}";
	}

	// Every evolution item of the static tables, with the given amount of one.
	static string Items(int itemId, int amount)
	{
		return string.Join(",", FusionScenes.EvolutionItems.Select(i => "{\"id\":-1,\"amount\":" + (i == itemId ? amount : 0) + ",\"evolution_item_id\":" + i + "}"));
	}

	static int ItemAmount(JSONObject player, int itemId)
	{
		JSONArray items = player["owned_evolution_items"].Array;
		return (int)Enumerable.Range(0, items.Length).Select(i => items[i].Obj).First(o => (int)o["evolution_item_id"].Number == itemId)["amount"].Number;
	}

	static string Boxes(params string[] boxes)
	{
		return string.Join(",", boxes);
	}

	// The box ids in the order the boxes were posted.
	static int[] BoxIds()
	{
		JSONArray boxes = DBManager.Instance.GetPlayerData()["ally_boxes"].Array;
		return Enumerable.Range(0, boxes.Length).Select(i => (int)boxes[i].Obj["id"].Number).ToArray();
	}

	// The party tab's button (LoadOverlayScene), then the overlay's Start.
	static void OpenOverlay(string name)
	{
		TestHost.Click("btn" + name);
		TestHost.RunFor(1f);
	}

	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}
}
