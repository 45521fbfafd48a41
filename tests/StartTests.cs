// The first screens (JOBS.md J1-J7), run from the start's scene table against the stand-in server.
using System;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class StartTests
{
	// J1: static data fetched and the version gate.
	[Fact]
	public void SplashLoadsTitleWhenVersionsMatch()
	{
		// Begin tears the engine down, makes a new save folder, sets the server mode back to null
		// and loads the first scene; the run then steps the engine for up to the default 60
		// seconds until Title is loaded.
		TestHost.Begin();

		Assert.True(TestHost.RunUntilScene("Title"));
		// Logged matches a substring of any line kept since the last launch, so the server's
		// version line must have been logged during this run.
		Assert.True(TestHost.Logged("Static data set up. Server game version 1.1.6"));
	}

	[Fact]
	public void SplashOpensUpdateWindowWhenOutdated()
	{
		// 401 on the static data.
		TestHost.Begin();
		// The mode is set after Begin has reset it to null and before RunUntil steps the engine.
		GameServer.Server.Mode = "outdated";
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 20f));
		// The label found by name must show the localized update title, not just any error text.
		Assert.Equal(Localization.Get(Constants.NetworkErrorUpdateTitleKey), GameObject.Find("okErrorTitle").GetComponent<UILabel>().text);
		// Click only reaches the button while Program.InputEnabled is true; otherwise it only
		// steps one frame and the OpenURL line is never logged.
		TestHost.Click("okButton");
		Assert.True(TestHost.Logged("Application.OpenURL: market://"));
		// Still being in the first scene shows that the outdated answer never leads on to Title.
		Assert.Equal(Scenes.First, EngineHost.LoadedLevelName);

		// A server with another game version.
		string statics = Path.Combine(Path.GetTempPath(), "statics-" + Guid.NewGuid().ToString("N") + ".json");
		// Every quoted "1.1.6" in the copied tables becomes "9.9.9", so the server reports a game
		// version other than the app's.
		File.WriteAllText(statics, File.ReadAllText(TestHost.StaticsPath).Replace("\"1.1.6\"", "\"9.9.9\""));
		// A statics path other than the last one makes Begin start a new server on a free port;
		// later Begin calls with the default path start another one.
		TestHost.Begin(statics);
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 20f));
		// Three more seconds with the window open must not bring a scene change.
		TestHost.RunFor(3f);
		Assert.Equal(Scenes.First, EngineHost.LoadedLevelName);
		File.Delete(statics);
	}

	[Fact]
	public void SplashOffersRetryOnOtherFailures()
	{
		TestHost.Begin();
		// DeadUrl returns a loopback port that was free a moment earlier, so the request fails
		// with neither a 401 nor a 503.
		EngineHost.ServerUrl = TestHost.DeadUrl();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("retryErrorWindow"), 20f));

		// The URL is restored before the click, so the retried request reaches the server.
		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("retryButton");
		// The window must already be gone after the single frame that Click steps.
		Assert.False(TestHost.IsActive("retryErrorWindow"));
		Assert.True(TestHost.RunUntilScene("Title"));
	}

	[Fact]
	public void SplashShowsMaintenanceWindowOn503()
	{
		TestHost.Begin();
		GameServer.Server.Mode = "maintenance";
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("maintenanceWindow"), 20f));
		string text = GameObject.Find("maintenanceDescription").GetComponent<UILabel>().text;
		// The maintenance text must contain today's local date in yyyy/MM/dd form.
		Assert.Contains(DateTime.Now.ToString("yyyy/MM/dd"), text);
		// A 503 must not also open the generic retry window.
		Assert.False(TestHost.IsActive("retryErrorWindow"));
	}

	// J2: title.
	[Fact]
	public void TitleWaitsForTapThenLoadsGameUpdate()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		// Five seconds without input must leave the title in place.
		TestHost.RunFor(5f);
		Assert.Equal("Title", EngineHost.LoadedLevelName);

		// Tap touches the screen centre and then steps one frame.
		TestHost.Tap();
		Assert.True(TestHost.RunUntilScene("GameUpdate", 5f));
	}

	// J3: game update.
	[Fact]
	public void GameUpdateDownloadsBundlesAndRedirects()
	{
		TestHost.Begin();
		// TapToStart throws InvalidOperationException if Title or its tap label does not show in
		// time.
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("GameUpdate"));
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));

		// Every bundle of the content list was downloaded, and its CRC saved with its version.
		string manifest = TestHost.ServerGet("bundle/android/v4.5/content-update.xml");
		var xml = new System.Xml.XmlDocument();
		xml.LoadXml(manifest);
		System.Xml.XmlNodeList bundles = xml.SelectNodes("//Bundle");
		Assert.True(bundles.Count > 0);
		foreach (System.Xml.XmlNode bundle in bundles) {
			// Names in the list lack the .unity3d suffix that the version controller stores CRCs
			// under.
			string name = bundle.InnerText + ".unity3d";
			Assert.Equal(uint.Parse(bundle.Attributes["crc"].Value), AssetBundleVersionController.Instance.GetCrcForBundle(name));
		}
		Assert.True(TestHost.Logged("Promo bundles loaded: 1"));

		// Once the player was created (step 0), the next launch goes to the player data.
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("LoadPlayerData"));
	}

	[Fact]
	public void GameUpdateRetriesAFailedDownloadThenOffersRetry()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		// The URL is broken only after Title is reached, so only the downloads that follow the tap
		// fail.
		EngineHost.ServerUrl = TestHost.DeadUrl();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("GameUpdate"));

		// Five automatic tries after the first failure, then the Retry button.
		Func<int> failures = () => TestHost.Log.FindAll(line => line.Contains("Connection refused")).Count;
		Assert.True(TestHost.RunUntil(() => failures() > 0 && TestHost.IsActive("btnRetry"), 30f));
		// With MaxReconnectionAttempts at 5, for example, the count is 6: the first try plus each
		// automatic try.
		Assert.Equal(AssetConstants.MaxReconnectionAttempts + 1, failures());

		// Retry fetches the content list; the bundles after the first then fail as many times before Retry shows.
		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("btnRetry");
		// The progress bar showing proves that the content list was fetched before the URL is
		// broken again.
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("progressBarHolder"), 10f));
		EngineHost.ServerUrl = TestHost.DeadUrl();
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("btnRetry"), 30f));
		// The count adds up over both rounds: with 5 attempts, the 6 earlier failures plus 6 new
		// ones make 12.
		Assert.Equal(2 * (AssetConstants.MaxReconnectionAttempts + 1), failures());

		EngineHost.ServerUrl = TestHost.ServerUrl;
		TestHost.Click("btnRetry");
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));
	}

	// A bundle the server answers with an error status (its body is no download) uses up the tries too.
	[Fact]
	public void GameUpdateOffersRetryWhenABundleAnswersAnError()
	{
		TestHost.Begin();
		GameServer.Server.Mode = "bundle-error";
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("GameUpdate"));
		// Error answers are counted by their status text, since no connection is refused here.
		Func<int> failures = () => TestHost.Log.FindAll(line => line.Contains("500 Internal Server Error")).Count;
		Assert.True(TestHost.RunUntil(() => failures() > 0 && TestHost.IsActive("btnRetry"), 30f));
		Assert.Equal(AssetConstants.MaxReconnectionAttempts + 1, failures());
	}

	// J4: opening cinematic.
	[Fact]
	public void OpeningEndsInMonsterSelectWhenSkippedOrFinished()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		// Loading the scene directly skips the update step.
		EngineHost.LoadScene("OpeningCinematics");
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));
		TestHost.Click("skipButton");
		Assert.True(TestHost.RunUntilScene("TutorialMonsterSelect", 10f));

		EngineHost.LoadScene("OpeningCinematics");
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));
		// Each of the OpeningClips.Length clicks moves on one clip without leaving the scene; the
		// click after them ends the cinematic.
		for (int i = 0; i < Scenes.OpeningClips.Length; i++) {
			TestHost.Click("nextButton");
			Assert.Equal("OpeningCinematics", EngineHost.LoadedLevelName);
		}
		TestHost.Click("nextButton");
		Assert.True(TestHost.RunUntilScene("TutorialMonsterSelect", 10f));

		// With clips that last, a tap while one plays stops it.
		EngineHost.LoadScene("OpeningCinematics");
		Assert.True(TestHost.RunUntilScene("OpeningCinematics"));
		// Each clip name is given an empty clip whose ClipEnded event fires at 5 seconds, so a
		// clip is still playing when the next click comes.
		Animation cinematic = GameObject.Find("cinematic").GetComponent<Animation>();
		foreach (string clip in Scenes.OpeningClips) {
			var lasting = new AnimationClip();
			lasting.AddEvent(new AnimationEvent { functionName = "ClipEnded", time = 5f });
			cinematic.AddClip(lasting, clip);
		}
		TestHost.Click("nextButton");
		// The first click starts a clip; the second, given while it plays, must stop it.
		Assert.True(cinematic.isPlaying);
		TestHost.Click("nextButton");
		Assert.False(cinematic.isPlaying);
	}

	// J5: player creation.
	[Fact]
	public void MonsterSelectCreatesThePlayer()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		// EnterName loads TutorialMonsterSelect itself, so the title is only needed for a started
		// game.
		EnterName("Hana");
		TestHost.Click("pickWater");
		// One second lets the picker take the choice before the confirm click.
		TestHost.RunFor(1f);
		TestHost.Click("confirmButton");
		Assert.True(TestHost.RunUntilScene("TutorialBattleExplaination"));

		int id = LocalSaveManager.Instance.GetPlayerId();
		// The value -1 means that no id is saved locally.
		Assert.NotEqual(-1, id);
		JSONObject player = JSONObject.Parse(TestHost.ServerGet("v1/players/" + id));
		Assert.Equal("Hana", player["nickname"].Str);
		Assert.Equal(2000, (int)player["gold"].Number);
		Assert.Equal(10, (int)player["magic_stones"].Number);
		JSONArray boxes = player["ally_boxes"].Array;
		// These are the expected monster ids of the server's boxes, in order.
		int[] monsters = { 6, 28, 7, 37, 37 };
		Assert.Equal(monsters.Length, boxes.Length);
		for (int i = 0; i < monsters.Length; i++)
			Assert.Equal(monsters[i], (int)boxes[i].Obj["monster_id"].Number);
		// The dictionary holds 4 ids for 5 boxes: the repeated 37 is listed once.
		Assert.Equal(new[] { 6, 28, 7, 37 }, LocalSaveManager.Instance.allyDictionaryIds.ToArray());
		Assert.Contains(0, LocalSaveManager.Instance.tutorialCompleted);
	}

	[Fact]
	public void MonsterSelectRefusesAnEmptyName()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		EnterName("");
		Assert.True(TestHost.IsActive("windowEnterName"));
		// An empty name must keep the name window open and never reach the starter picker.
		Assert.False(TestHost.IsActive("windowPicker"));
		Assert.Equal(-1, LocalSaveManager.Instance.GetPlayerId());
	}

	// J5: a creation the server refuses takes the loading window down under the error window; the next is sent with
	// the device's UTC offset (a zone whose date differs from UTC's now: +14 from noon UTC, else -12).
	[Fact]
	public void RefusedCreationClosesLoadingThenPlayerGetsTheUtcOffset()
	{
		// At 15:00 UTC the offset is 14, and local time in Etc/GMT-14 is 05:00 the next day; at
		// 03:00 UTC it is -12, and Etc/GMT+12 shows 15:00 the day before. The Etc names use
		// inverted signs.
		int offset = DateTime.UtcNow.Hour >= 12 ? 14 : -12;
		// The old value, possibly null, is kept so the finally block can restore it.
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", offset > 0 ? "Etc/GMT-14" : "Etc/GMT+12");
		// ClearCachedData makes TimeZoneInfo.Local read TZ again.
		TimeZoneInfo.ClearCachedData();
		try {
			TestHost.Begin();
			Assert.True(TestHost.RunUntilScene("Title"));
			GameServer.Server.Mode = "player-refused";
			EnterName("Hana");
			TestHost.Click("pickWater");
			TestHost.RunFor(1f);
			TestHost.Click("confirmButton");
			Assert.True(TestHost.RunUntil(() => TestHost.IsActive("okErrorWindow"), 10f));
			// The loading window must already be closed while the error window shows.
			Assert.False(TestHost.IsActive("loadingWindow"));

			// The mode is cleared before the OK click, so the second confirm creates the player.
			GameServer.Server.Mode = null;
			TestHost.Click("okButton");
			TestHost.Click("confirmButton");
			Assert.True(TestHost.RunUntilScene("TutorialBattleExplaination"));
			JSONObject player = JSONObject.Parse(TestHost.ServerGet("v1/players/" + LocalSaveManager.Instance.GetPlayerId()));
			Assert.Equal(offset, (int)player["time_zone"].Number);
		} finally {
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}

	// J6: player data.
	[Fact]
	public void SavedPlayerIsLoadedThenMainOrTutorial()
	{
		TestHost.Begin();
		// The player is posted to the server directly; the game only learns its id from the local
		// save.
		int id = CreatePlayerOnServer("Kai");
		Assert.True(TestHost.RunUntilScene("Title"));
		// A saved id with step 0 done sends the relaunch through LoadPlayerData.
		LocalSaveManager.Instance.SavePlayerId(id);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("LoadPlayerData"));
		Assert.True(TestHost.RunUntilScene("TutorialBattleExplaination"));
		Assert.Equal("Kai", DBManager.Instance.GetPlayerData()["nickname"].Str);

		// With the tutorial battle done, the player goes on to the main screen, or in the full tutorial to its
		// tutorial variant.
		LocalSaveManager.Instance.UpdateTutorialCompletion(1);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("Main"));

		// With step 1 still done, this flag alone turns the same start path to TutorialMain
		// instead of Main.
		LocalSaveManager.Instance.isFullTutorial = true;
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("TutorialMain"));
		Assert.NotNull(TutorialManager.Instance);
	}

	[Fact]
	public void PlayerDataErrorShowsRetry()
	{
		TestHost.Begin();
		Assert.True(TestHost.RunUntilScene("Title"));
		// The saved id is one that the server fails to load, so LoadPlayerData shows retry and
		// stays.
		LocalSaveManager.Instance.SavePlayerId(99999);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("LoadPlayerData"));
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("retryErrorWindow"), 10f));
		Assert.Equal("LoadPlayerData", EngineHost.LoadedLevelName);
	}

	// J7: main header.
	[Fact]
	public void MainHeaderShowsPlayerAndTabsSwitchScenes()
	{
		TestHost.Begin();
		int id = CreatePlayerOnServer("Mio");
		Assert.True(TestHost.RunUntilScene("Title"));
		LocalSaveManager.Instance.SavePlayerId(id);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		// With both steps saved, the launch goes straight to Main after player data.
		LocalSaveManager.Instance.UpdateTutorialCompletion(1);
		TestHost.Relaunch();
		TestHost.TapToStart();
		Assert.True(TestHost.RunUntilScene("Main"));

		// The initial tab (map) loads its scene under the header.
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[0], 10f));
		MainController header = MainController.Instance;
		Assert.Equal("Mio", header.playerName.text);
		// The header values come from CreatePlayerOnServer's body: level 2, 150 exp, 25 of 31
		// stamina, 2000 gold and 10 stones.
		Assert.Equal("2", header.currentLevel.text);
		Assert.Equal("150/" + DBManager.Instance.GetPlayerExpToNext(2), header.currentExp.text);
		Assert.Equal("25/31", header.currentSp.text);
		Assert.Equal("2000", header.gold.text);
		Assert.Equal("10", header.magicStones.text);
		float level = PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP(150);
		// The exp bar shows the fraction of the untrimmed level, for example 0.4 for 2.4, checked
		// to 3 decimals.
		Assert.Equal(level - Mathf.FloorToInt(level), header.expBar.fillAmount, 3);
		// The stamina bar is 25/31, about 0.806.
		Assert.Equal(25f / 31f, header.spBar.fillAmount, 3);

		DBManager.Instance.AddGold(500);
		// AddGold updates the label without a frame being stepped: 2000 + 500 gives 2500.
		Assert.Equal("2500", header.gold.text);

		TestHost.Click("toggleParty");
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[1], 10f));
		TestHost.Click("toggleFriend");
		Assert.True(TestHost.RunUntilScene(Scenes.TabScenes[5], 10f));
		// Reference equality shows that the header survived both tab scene loads.
		Assert.True(MainController.Instance == header);
	}

	// Name entry of TutorialMonsterSelect up to the starter pick, the name typed.
	static void EnterName(string name)
	{
		EngineHost.LoadScene("TutorialMonsterSelect");
		Assert.True(TestHost.RunUntilScene("TutorialMonsterSelect"));
		TestHost.RunFor(1f);
		// Four dialog clicks lead to the name window; clicks are dropped while input is disabled,
		// so the next line waits for the window.
		for (int i = 0; i < 4; i++)
			TestHost.Click("dialogHelper");
		Assert.True(TestHost.RunUntil(() => TestHost.IsActive("windowEnterName"), 5f));
		// Type asserts that input was enabled and the field took the text.
		TestHost.Type("nameInputField", name);
		TestHost.Click("nameOkButton");
		// Two more dialog clicks and one second lead from the name to the starter pick.
		TestHost.Click("dialogHelper");
		TestHost.Click("dialogHelper");
		TestHost.RunFor(1f);
	}

	static int CreatePlayerOnServer(string nickname)
	{
		// The body sets the values that the main header test expects, with one level 1 box and a
		// stamina timestamp of the current local time in yyyyMMddHHmmssfff form.
		string body = "{\"nickname\":\"" + nickname + "\",\"level\":2,\"experience\":150,\"gold\":2000,\"magic_stones\":10,"
			+ "\"stamina_points\":25,\"max_stamina_points\":31,\"stamina_time_stamp\":\"" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "\","
			+ "\"ally_boxes\":[{\"id\":-1,\"monster_id\":1,\"current_level\":1,\"current_exp\":0,\"extra_hp\":0,\"extra_attack\":0,"
			+ "\"extra_speed\":0,\"extra_luck\":0,\"is_lock\":false}]}";
		// ServerPost throws on a non-success status; otherwise the id is read from the server's
		// answer.
		return (int)JSONObject.Parse(TestHost.ServerPost("v1/players", body))["id"].Number;
	}
}
