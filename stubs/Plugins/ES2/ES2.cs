// Stand-in for Easy Save 2's ES2 and ES2Settings: values saved (and deleted) under "file?tag=name" identifiers, one
// JSON file per `file` under Application.persistentDataPath holding its tags (System.Text.Json). The `encrypt`
// setting is kept but nothing is encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2Settings
{
	public bool encrypt;
	public string encryptionPassword;

	// The identifier names the settings' default file; the stand-in's calls always pass full identifiers.
	public ES2Settings(string identifier) { }
}

public static class ES2
{
	public static void Save<T>(T param, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(param)); }

	public static void Save<T>(T param, string identifier, ES2Settings settings) { Save(param, identifier); }

	public static void Save<T>(List<T> param, string identifier) { Write(identifier, JsonSerializer.SerializeToNode(param)); }

	public static T Load<T>(string identifier) { return Read(identifier).Deserialize<T>(); }

	public static List<T> LoadList<T>(string identifier) { return Read(identifier).Deserialize<List<T>>(); }

	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier)
	{
		return Read(identifier).Deserialize<Dictionary<TKey, TValue>>();
	}

	/// <summary>
	/// An identifier without "?tag=" looks up the empty tag here, so it answers false for a file
	/// with no such key, whereas Easy Save 2 answers whether the file exists.
	/// </summary>
	public static bool Exists(string identifier)
	{
		string path, tag;
		Split(identifier, out path, out tag);
		return File.Exists(path) && ReadFile(path).ContainsKey(tag);
	}

	public static bool Exists(string identifier, ES2Settings settings) { return Exists(identifier); }

	/// <summary>
	/// Without a tag, only the empty-tag entry is removed here and the file stays, whereas Easy
	/// Save 2 deletes the whole file.
	/// </summary>
	public static void Delete(string identifier)
	{
		string path, tag;
		Split(identifier, out path, out tag);
		JsonObject file = ReadFile(path);
		if (file.Remove(tag)) File.WriteAllText(path, file.ToJsonString());
	}

	static void Split(string identifier, out string path, out string tag)
	{
		int index = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		path = Path.Combine(Application.persistentDataPath, index < 0 ? identifier : identifier.Substring(0, index));
		tag = index < 0 ? "" : identifier.Substring(index + 5);
	}

	static JsonObject ReadFile(string path)
	{
		return File.Exists(path) ? (JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject()) : new JsonObject();
	}

	internal static JsonNode Read(string identifier)
	{
		string path, tag;
		Split(identifier, out path, out tag);
		JsonNode node;
		if (!ReadFile(path).TryGetPropertyValue(tag, out node)) throw new InvalidOperationException("ES2: nothing saved under " + identifier);
		return node;
	}

	internal static void Write(string identifier, JsonNode node)
	{
		string path, tag;
		Split(identifier, out path, out tag);
		JsonObject file = ReadFile(path);
		file[tag] = node;
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllText(path, file.ToJsonString());
	}
}
