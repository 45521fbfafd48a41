// Stand-in for Unity 4's AssetBundle: a downloaded bundle is UTF-8 text, one asset per line
// "<name>\t<Type>[\t<ComponentTypeName>]" (Type Texture2D or GameObject); Load(name) gives a blank asset.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		bool unloaded;

		AssetBundle()
		{
		}

		// Null when the bytes are not a bundle in the text format above.
		internal static AssetBundle Parse(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			string text;
			try
			{
				text = new UTF8Encoding(false, true).GetString(bytes);
			}
			catch (ArgumentException)
			{
				return null;
			}
			var bundle = new AssetBundle();
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				if (line.Length == 0)
					continue;
				string[] parts = line.Split('\t');
				if (parts.Length < 2 || parts[0].Length == 0 || (parts[1] != "Texture2D" && parts[1] != "GameObject"))
					return null;
				bundle.entries[parts[0]] = parts;
			}
			return bundle.entries.Count == 0 ? null : bundle;
		}

		public Object Load(string name)
		{
			string[] entry;
			if (unloaded || name == null || !entries.TryGetValue(name, out entry))
				return null;
			Object asset;
			if (loaded.TryGetValue(name, out asset))
				return asset;
			if (entry[1] == "Texture2D")
			{
				asset = new Texture2D(4, 4);
			}
			else
			{
				// An asset, not a scene object: it gets no frame calls and outlives scene loads.
				var go = new GameObject(name);
				Engine.objects.Remove(go);
				if (entry.Length > 2 && entry[2].Length > 0)
					go.AddComponent(entry[2]);
				asset = go;
			}
			asset.name = name;
			loaded[name] = asset;
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			loaded.Clear();
		}
	}
}
