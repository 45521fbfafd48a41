// Stand-in for Unity's Time: game time advanced by EngineHost.Step (realtimeSinceStartup is the unscaled sum of steps).
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static float levelLoadTime;

		internal static void Reset()
		{
			time = 0f; deltaTime = 0f; realtimeSinceStartup = 0f; levelLoadTime = 0f;
			scale = 1f; fixedDeltaTime = 0.02f;
		}
	}
}
