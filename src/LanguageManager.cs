/*
 * Publishes one instance that survives scene loads. On Awake it passes the chosen language code to
 * localization and maps it to a short tag in Constants.Language. Unknown codes leave that tag
 * unchanged.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class LanguageManager : MonoBehaviour {

	public static LanguageManager Instance { get; private set; }

	[HideInInspector]
	public string _language = Languages.English;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad (gameObject);
		
		Localization.language = _language;

		if (_language == Languages.English) {
			Constants.Language = "en";
		}
		else if (_language == Languages.Chinese_Simplified) {
			Constants.Language = "zh_hans";
		}
		else if (_language == Languages.Chinese_Traditional) {
			Constants.Language = "zh_hant";
		}

	}
}

public static class Languages {
	public static string English { get { return "EN"; } }
	public static string Chinese_Simplified { get { return "ZH-CN"; } }
	public static string Chinese_Traditional { get { return "ZH-TW"; } }

	/// <summary>
	/// Builds a new array on each read.
	/// </summary>
	public static string[] KnownLanguages { get { return new[] {English, Chinese_Simplified, Chinese_Traditional}; } }
}
