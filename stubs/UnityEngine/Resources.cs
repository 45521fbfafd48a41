// Stand-in for Unity's Resources and TextAsset: Load reads the Resources folder copied beside the running
// assembly (src/Resources in the sources). A text or bytes file gives a TextAsset; an art file, or a missing
// path asked as a texture or sprite, gives a blank placeholder; any other missing path gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }

		public string text { get { return Encoding.UTF8.GetString(data); } }

		public byte[] bytes { get { return data; } }
	}

	public static class Resources
	{
		static readonly string[] artExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp", ".tif", ".tiff", ".exr" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			string key = path + "|" + systemTypeInstance.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset)
				return asset;
			string file = FindFile(path);
			bool art = file != null && Array.IndexOf(artExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
			bool wantsArt = systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Sprite);
			if (file != null && !art && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				asset = new TextAsset(File.ReadAllBytes(file));
			else if (art || (file == null && wantsArt))
				asset = Placeholder(systemTypeInstance);
			else
				asset = null;
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			loaded[key] = asset;
			return asset;
		}

		static Object Placeholder(Type type)
		{
			var texture = new Texture2D(1, 1);
			if (type == typeof(Sprite))
				return Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f);
			return type.IsAssignableFrom(typeof(Texture2D)) ? texture : null;
		}

		// Directory and file names match case-insensitively (as Unity's); the file's extension is not part of the path.
		static string FindFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++) {
				if (!Directory.Exists(dir))
					return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
						next = d;
				if (next == null)
					return null;
				dir = next;
			}
			if (!Directory.Exists(dir))
				return null;
			string name = parts[parts.Length - 1];
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase))
					if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
						return f;
			return null;
		}
	}
}
