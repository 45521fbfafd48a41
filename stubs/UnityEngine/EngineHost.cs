// Stand-in for the engine's player as seen by a host (the console start and the tests): the scene table,
// frame stepping, taps and NGUI-style clicks (dropped on a collider that is off), settings (data folder, server
// URL, log sink) and teardown.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static Vector2? pendingTap;
		static string persistentDataPath;

		// The folder behind Application.persistentDataPath (default: a folder under the system temp folder).
		public static string PersistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(persistentDataPath))
					persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent-data");
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set { persistentDataPath = value; }
		}

		// Overrides the GAME_SERVER_URL environment variable for WWW's URL mapping.
		public static string ServerUrl { get; set; }

		// Where Debug output goes (default: the console).
		public static Action<string> Log { get; set; } = Console.WriteLine;

		public static string LoadedLevelName { get { return Application.loadedLevelName; } }

		public static event Action<string> SceneLoaded;

		// build creates the scene's root objects; Awake/OnEnable wait until it returns and placeholders are filled.
		public static void RegisterScene(string name, Action build) { Application.scenes[name] = build; }

		public static void LoadScene(string name) { Application.LoadLevel(name); }

		// One frame: wait for in-flight WWW requests, input, pending scene loads, Start, FixedUpdate, Update,
		// coroutines, LateUpdate, end-of-frame coroutines, destruction, scene loads asked this frame.
		public static void Step(float dt = 1f / 30f) { Engine.Step(dt); }

		public static void RunFor(float seconds)
		{
			for (float t = 0f; t < seconds; t += 1f / 30f)
				Step();
		}

		public static bool RunUntil(Func<bool> cond, float maxSeconds)
		{
			for (float t = 0f; t < maxSeconds; t += 1f / 30f) {
				if (cond())
					return true;
				Step();
			}
			return cond();
		}

		// A touch at that screen position (also mouse button 0) during the next frame.
		public static void Tap(Vector2 screenPos) { pendingTap = screenPos; }

		internal static Vector2? TakeTap()
		{
			Vector2? tap = pendingTap;
			pendingTap = null;
			return tap;
		}

		// What NGUI's camera does on a click: SendMessage("OnClick") to the named active object.
		public static void Click(string gameObjectName)
		{
			GameObject go = GameObject.Find(gameObjectName);
			if (go == null)
				Debug.LogWarning("Click: no active object named '" + gameObjectName + "'.");
			else
				Click(go);
		}

		// NGUI's raycast passes by an object whose collider is turned off: the click is dropped.
		public static void Click(GameObject go)
		{
			if (Touchable(go))
				go.SendMessage("OnClick");
			else
				Debug.LogWarning("Click: the collider of '" + go.name + "' is off.");
		}

		// An object without a collider stands in for one whose collider is on (the scene table adds few).
		public static bool Touchable(GameObject go)
		{
			Collider collider = go.GetComponent<Collider>();
			return collider == null || collider.enabled;
		}

		// Destroys every object (DontDestroyOnLoad ones too) and clears the scene table, time, input and coroutines.
		// A click on the OnGUI button (debug panels) with this label, seen in the next frame's OnGUI.
		public static void ClickGUI(string label)
		{
			GUI.QueueClick(label);
		}

		public static void Reset()
		{
			Engine.Reset();
			Application.Reset();
			GUI.ClearClicks();
			pendingTap = null;
		}

		internal static void RaiseSceneLoaded(string name)
		{
			Action<string> handler = SceneLoaded;
			if (handler != null)
				handler(name);
		}

		internal static void Write(string line)
		{
			Action<string> log = Log;
			if (log != null)
				log(line);
		}
	}
}
