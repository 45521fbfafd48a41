// The start: plays the engine player's part for the game in src/. It sets the persistent data folder, points the
// game's server URLs at the stand-in server (GAME_SERVER_URL, or a stand-in started in this process on a free
// port), registers the scene table, loads the first scene and steps frames in real time, logging the game's
// Debug lines and each scene load. Standard input gives the player's input, one command a line:
//   tap                  a touch for the next frame
//   click <ObjectName>   an NGUI click on the named active object (dropped while the game has input disabled)
//   wait <seconds>       let that much game time pass before the next command
//   quit                 stop (the end of the input stops too, once its commands have run)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		EngineHost.PersistentDataPath = string.IsNullOrEmpty(dataPath) ? Path.GetFullPath(".savedata") : dataPath;

		string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(serverUrl)) {
			serverUrl = GameServer.Server.Start(FreePort(), Path.Combine(AppContext.BaseDirectory, "Data", "statics.json"));
			Console.WriteLine("[Start] Stand-in server on " + serverUrl);
		}
		EngineHost.ServerUrl = serverUrl;
		Console.WriteLine("[Start] Local saves in " + EngineHost.PersistentDataPath);

		EngineHost.SceneLoaded += name => Console.WriteLine("[Scene] " + name);
		Scenes.Register();

		var commands = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line.Trim());
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		EngineHost.LoadScene(Scenes.First);

		float waitUntil = 0f;
		while (true) {
			string command;
			while (Time.time >= waitUntil && commands.TryTake(out command)) {
				if (command == "quit")
					return Stop();
				waitUntil = Apply(command);
			}
			if (commands.IsCompleted && Time.time >= waitUntil)
				return Stop();

			EngineHost.Step(FrameTime);
			Thread.Sleep((int)(FrameTime * 1000f));
		}
	}

	// Runs one input command; answers the game time before which the next command waits.
	static float Apply(string command)
	{
		if (command.Length == 0)
			return 0f;
		Console.WriteLine("> " + command);
		string[] parts = command.Split(new[] { ' ' }, 2);
		switch (parts[0]) {
		case "tap":
			EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
			break;
		case "click":
			if (parts.Length < 2)
				Console.WriteLine("[Start] click needs an object name");
			else if (!InputEnabled())
				Console.WriteLine("[Start] input is disabled: click dropped");
			else
				EngineHost.Click(parts[1]);
			break;
		case "wait":
			float seconds;
			if (parts.Length == 2 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				return Time.time + seconds;
			Console.WriteLine("[Start] wait needs a number of seconds");
			break;
		default:
			Console.WriteLine("[Start] unknown command (tap, click <ObjectName>, wait <seconds>, quit)");
			break;
		}
		return 0f;
	}

	// NGUI's cameras deliver clicks; with every one of them turned off (SceneManager.DisableAllInput) none arrives.
	public static bool InputEnabled()
	{
		UICamera[] cameras = UnityEngine.Object.FindObjectsOfType<UICamera>();
		if (cameras.Length == 0)
			return true;
		foreach (UICamera camera in cameras)
			if (camera.enabled)
				return true;
		return false;
	}

	static int Stop()
	{
		GameServer.Server.Stop();
		return 0;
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
