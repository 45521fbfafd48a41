// Stand-in for Unity 4's Application: level loading from the host's scene table (LoadLevel destroys what is
// not DontDestroyOnLoad at the end of the frame and builds the scene; additive loads keep everything; the
// async one loads on the next frame), persistentDataPath, OpenURL (logged). Also AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		sealed class PendingLoad
		{
			internal string name;
			internal bool additive;
			internal AsyncOperation operation;
		}

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<PendingLoad> pending = new List<PendingLoad>();
		static string levelName = "";

		public static string loadedLevelName { get { return levelName; } }

		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

		public static void LoadLevel(string name) { pending.Add(new PendingLoad { name = name }); }

		public static void LoadLevelAdditive(string name) { pending.Add(new PendingLoad { name = name, additive = true }); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var operation = new AsyncOperation();
			pending.Add(new PendingLoad { name = levelName, additive = true, operation = operation });
			return operation;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// At the start of a frame every pending load runs; at its end, all but the async ones.
		internal static void ProcessLoads(bool frameStart)
		{
			foreach (PendingLoad load in pending.ToArray()) {
				if (load.operation != null && !frameStart)
					continue;
				pending.Remove(load);
				Load(load);
			}
		}

		static void Load(PendingLoad load)
		{
			if (!load.additive) {
				foreach (GameObject go in Engine.objects.ToArray())
					if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
						Engine.DestroyNow(go);
				Engine.FlushDestroyQueue();
				Time.levelLoadTime = Time.time;
				levelName = load.name;
			}
			Action build;
			if (!scenes.TryGetValue(load.name ?? "", out build))
				Debug.Log("Scene '" + load.name + "' has no stand-in in the scene table: loaded empty.");
			Engine.BuildScene(build);
			if (load.operation != null)
				load.operation.m_Done = true;
			EngineHost.RaiseSceneLoaded(load.name);
		}

		internal static void Reset()
		{
			scenes.Clear();
			pending.Clear();
			levelName = "";
		}
	}

	public class AsyncOperation : YieldInstruction, IYieldWait
	{
		internal bool m_Done;

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Done ? 1f : 0f; } }

		bool IYieldWait.keepWaiting { get { return !m_Done; } }
	}
}
