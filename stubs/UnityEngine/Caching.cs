// Stand-in for Unity 4's Caching: remembers which bundle URL (query dropped) was downloaded at which version,
// in a file under Application.persistentDataPath (in memory only when no path is set).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Caching
	{
		const string FileName = "bundle-cache.txt";
		static readonly object gate = new object();
		static Dictionary<string, int> versions = new Dictionary<string, int>();
		static string loadedFrom;

		public static bool IsVersionCached(string url, int version)
		{
			lock (gate)
			{
				int cached;
				return Current().TryGetValue(StripQuery(url), out cached) && cached == version;
			}
		}

		public static bool CleanCache()
		{
			lock (gate)
			{
				Current().Clear();
				string path = FilePath();
				if (path != null && File.Exists(path))
					File.Delete(path);
				return true;
			}
		}

		internal static void Remember(string url, int version)
		{
			lock (gate)
			{
				Current()[StripQuery(url)] = version;
				string path = FilePath();
				if (path == null)
					return;
				var lines = new List<string>();
				foreach (KeyValuePair<string, int> entry in versions)
					lines.Add(entry.Key + "\t" + entry.Value);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllLines(path, lines);
			}
		}

		// The table for the current persistent data path, read from its file when the path changed.
		static Dictionary<string, int> Current()
		{
			string path = FilePath();
			if (path == loadedFrom)
				return versions;
			loadedFrom = path;
			versions = new Dictionary<string, int>();
			if (path != null && File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					string[] parts = line.Split('\t');
					int version;
					if (parts.Length == 2 && int.TryParse(parts[1], out version))
						versions[parts[0]] = version;
				}
			}
			return versions;
		}

		static string FilePath()
		{
			string dir = Application.persistentDataPath;
			return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
		}

		static string StripQuery(string url)
		{
			if (url == null)
				return "";
			int query = url.IndexOf('?');
			return query < 0 ? url : url.Substring(0, query);
		}
	}
}
