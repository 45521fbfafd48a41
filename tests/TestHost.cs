// Test helper for the jobs' tests: one stand-in server per run (restarted only with other static tables), and per
// test a torn-down engine, a fresh local-save folder and the start's scene table. Debug lines are kept to check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public static class TestHost
{
	public static readonly string StaticsPath = Path.Combine(AppContext.BaseDirectory, "Data", "statics.json");

	static string serverUrl;
	static string serverStatics;

	public static readonly List<string> Log = new List<string>();

	public static string ServerUrl { get { return serverUrl; } }

	public static string DataPath { get; private set; }

	// A fresh start: new save folder, normal server mode, the first scene (or the start's argument's scene) loaded.
	public static void Begin(string staticsPath = null, string firstScene = Scenes.First)
	{
		staticsPath = staticsPath ?? StaticsPath;
		EngineHost.Log = null;
		EngineHost.Reset();
		if (serverUrl == null || serverStatics != staticsPath) {
			serverUrl = GameServer.Server.Start(FreePort(), staticsPath);
			serverStatics = staticsPath;
		}
		GameServer.Server.Mode = null;
		if (DataPath != null && Directory.Exists(DataPath))
			Directory.Delete(DataPath, true);
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Launch(firstScene);
	}

	// The game quit and launched again: same save folder, same server.
	public static void Relaunch()
	{
		EngineHost.Log = null;
		EngineHost.Reset();
		Launch();
	}

	// Launched again with this player's id saved and the tutorial battle done, tapped past the title.
	public static void RelaunchAs(int playerId)
	{
		LocalSaveManager.Instance.SavePlayerId(playerId);
		LocalSaveManager.Instance.UpdateTutorialCompletion(0);
		LocalSaveManager.Instance.UpdateTutorialCompletion(1);
		Relaunch();
		TapToStart();
	}

	static void Launch(string firstScene = Scenes.First)
	{
		// A new process: StaminaRecTimer's and IAPHandler's static flags (first commit) outlive EngineHost.Reset.
		foreach (string flag in new[] { "__init", "__isRunning" })
			typeof(StaminaRecTimer).GetField(flag, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		typeof(IAPHandler).GetField("__init", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		EngineHost.ServerUrl = serverUrl;
		EngineHost.PersistentDataPath = DataPath;
		Log.Clear();
		// An exception the game logs fails the test, as Unity's console would show it.
		EngineHost.Log = line => {
			Log.Add(line);
			if (line.StartsWith("[Exception]"))
				throw new Xunit.Sdk.XunitException(line);
		};
		Scenes.Register();
		EngineHost.LoadScene(firstScene);
	}

	public static bool RunUntilScene(string sceneName, float maxSeconds = 60f)
	{
		return EngineHost.RunUntil(() => EngineHost.LoadedLevelName == sceneName, maxSeconds);
	}

	public static void RunFor(float seconds)
	{
		EngineHost.RunFor(seconds);
	}

	public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
	{
		return EngineHost.RunUntil(condition, maxSeconds);
	}

	// An NGUI click, as the start gives it (dropped while the game has input disabled).
	public static void Click(string gameObjectName)
	{
		if (Program.InputEnabled())
			EngineHost.Click(gameObjectName);
		EngineHost.Step();
	}

	// Typing and drag and drop, as the start gives them (dropped while the game has input disabled).
	public static void Type(string gameObjectName, string text)
	{
		Assert.True(Program.InputEnabled() && Program.Type(gameObjectName, text));
		EngineHost.Step();
	}

	public static bool Drag(string from, string to)
	{
		bool dropped = Program.InputEnabled() && Program.Drag(from, to);
		EngineHost.Step();
		return dropped;
	}

	// The selector's slot showing the box (the tests' boxes fit on its first page).
	public static MonsterDataForContainer Slot(int boxId)
	{
		UIMonsterSelector selector = UIMonsterSelector.Instance;
		return selector.groupSprites[selector.idSortData.FindIndex(d => d.id == boxId)].GetComponent<MonsterDataForContainer>();
	}

	// A drag from the selector slot showing the box onto a screen's object; false when the slot can't be dragged.
	public static bool Drop(int boxId, string target)
	{
		return Drag(Slot(boxId).name, target);
	}

	public static void Tap()
	{
		EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.Step();
	}

	// On the title: waits for "tap to start", then taps.
	public static void TapToStart()
	{
		if (!RunUntilScene("Title") || !RunUntil(() => IsActive("tapToStartLabel"), 10f))
			throw new InvalidOperationException("The title never showed \"tap to start\".");
		Tap();
	}

	public static bool IsActive(string gameObjectName)
	{
		return GameObject.Find(gameObjectName) != null;
	}

	public static bool Logged(string text)
	{
		return Log.Exists(line => line.Contains(text));
	}

	// A URL where nothing answers (the failures that are neither 401 nor 503).
	public static string DeadUrl()
	{
		return "http://127.0.0.1:" + FreePort() + "/";
	}

	// A request straight to the stand-in server (not through the game).
	public static string ServerGet(string path)
	{
		using (var client = new HttpClient())
			return client.GetStringAsync(serverUrl + path).Result;
	}

	public static string ServerPost(string path, string json)
	{
		using (var client = new HttpClient())
		{
			HttpResponseMessage response = client.PostAsync(serverUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
			response.EnsureSuccessStatusCode();
			return response.Content.ReadAsStringAsync().Result;
		}
	}

	// A player made on the server: level 2 (150 exp), 2000 gold, 10 stones, party 0 = monsters 1, 6, 11 (bounce,
	// penetrate, bounce); extra adds fields.
	public static int CreatePlayer(string nickname, string extra = "")
	{
		string box = "{\"id\":-1,\"monster_id\":M,\"current_level\":1,\"current_exp\":0,\"extra_hp\":0,\"extra_attack\":0,\"extra_speed\":0,\"extra_luck\":0,\"is_lock\":false}";
		string body = "{\"nickname\":\"" + nickname + "\",\"level\":2,\"experience\":150,\"gold\":2000,\"magic_stones\":10,\"max_friend_points\":1000,"
			+ "\"stamina_points\":25,\"max_stamina_points\":31,\"stamina_time_stamp\":\"" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "\","
			+ "\"ally_boxes\":[" + box.Replace("M", "1") + "," + box.Replace("M", "6") + "," + box.Replace("M", "11") + "]"
			+ (extra.Length > 0 ? "," + extra : "") + "}";
		return (int)JSONObject.Parse(ServerPost("v1/players", body))["id"].Number;
	}

	public static JSONObject ServerPlayer(int id)
	{
		return JSONObject.Parse(ServerGet("v1/players/" + id));
	}

	// What InputEvents does when the drag is released: the current ally gets Shoot with the arrow's direction.
	public static PlayerPawn Shoot()
	{
		Assert.True(RunUntil(() => InputEvents.Instance != null && InputEvents.Instance.canMove, 60f));
		GameObject monster = InputEvents.Instance.currentPlayerMonster;
		InputEvents.Instance.canMove = false;
		monster.SendMessage("Shoot", Vector3.up);
		EngineHost.Step();
		return monster.GetComponent<PlayerPawn>();
	}

	// The shot ally touching the enemy (a bouncing ally's collider, a penetrating one's trigger), at most n times.
	public static void Hit(PlayerPawn pawn, EnemyPawn enemy, int n)
	{
		for (int i = 0; i < n && enemy.health > 0; i++)
			Program.Touch(pawn, enemy.gameObject);
	}

	// Every round won by shots that hit each enemy until it falls; the coins are picked up with one touch, then the
	// reward scene loads.
	public static void WinBattle()
	{
		while (!BattleManager.Instance.hasWin) {
			PlayerPawn pawn = Shoot();
			foreach (EnemyPawn enemy in new List<EnemyPawn>(TurnManager.Instance.enemyPawns))
				Hit(pawn, enemy, 100);
			Stop(pawn);
			Assert.True(RunUntil(() => BattleManager.Instance.hasWin || InputEvents.Instance.canMove, 30f));
		}
		RunFor(1.5f);
		Tap();
		Assert.True(RunUntil(() => EngineHost.LoadedLevelName.EndsWith("Reward"), 30f));
	}

	// The drag slows the ally below the dead zone and PlayerPawn stops it.
	public static void Stop(PlayerPawn pawn)
	{
		pawn.rigidbody.velocity = new Vector3(0.5f, 0f, 0f);
		EngineHost.Step();
	}

	// A copy of the static tables with text replaced (pairs of old, new).
	public static string StaticsWith(params string[] replacements)
	{
		string text = File.ReadAllText(StaticsPath);
		for (int i = 0; i < replacements.Length; i += 2) {
			Assert.Contains(replacements[i], text);
			text = text.Replace(replacements[i], replacements[i + 1]);
		}
		string path = Path.Combine(Path.GetTempPath(), "statics-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, text);
		return path;
	}

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
