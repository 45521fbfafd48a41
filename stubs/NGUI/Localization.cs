// Stand-in for NGUI's Localization: Get(key) gives the text for Localization.language from the localization file
// Resources/Localization/<language> ("KEY = text" lines) when one ships, else the key itself, as NGUI does.
// GetNewlineCheck is the project's addition: Get with escaped "\n" turned into newlines.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static string currentLanguage;
	static Dictionary<string, string> texts;

	public static string language
	{
		get { return currentLanguage; }
		set
		{
			currentLanguage = value;
			texts = null;
		}
	}

	public static string Get(string key)
	{
		if (texts == null) texts = Load(currentLanguage);
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}

	public static string GetNewlineCheck(string key)
	{
		string text = Get(key);
		return text == null ? null : text.Replace("\\n", "\n");
	}

	static Dictionary<string, string> Load(string lang)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		TextAsset asset = string.IsNullOrEmpty(lang) ? null : Resources.Load<TextAsset>("Localization/" + lang);
		if (asset == null) return result;
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		return result;
	}
}
