// Stand-in for Unity's Debug: log lines go to EngineHost.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(Text(message)); }
		/// <summary>
		/// Levels become text prefixes on one sink here; Unity tags each entry with a log type
		/// instead.
		/// </summary>
		public static void LogWarning(object message) { EngineHost.Write("[Warning] " + Text(message)); }
		public static void LogError(object message) { EngineHost.Write("[Error] " + Text(message)); }
		public static void LogException(Exception exception) { EngineHost.Write("[Exception] " + exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
