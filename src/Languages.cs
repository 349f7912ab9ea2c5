/*
 * Chooses the game language once. It takes the app's default language if that is one of the five
 * listed names, otherwise the system language if listed, otherwise English. It then stores the
 * language's list index and name in XLocalization.
 */
using System.Collections.Generic;
using UnityEngine;

public class Languages {
	private static List<string> langMap = new List<string> {
		"English",
		"Russian",
		"Spanish",
		"Chinese",
		"Japanese"
	};

	private static bool _wasInit = false;

	public static void Init() {
		if (_wasInit) {
			return;
		}
		_wasInit = true;

		string lang = "English";
		string defaultLanguage = AppInfo.Instance.DefaultLanguage.ToString();
		string systemLanguage = Application.systemLanguage.ToString();

		if (CheckLanguage(defaultLanguage)) {
			lang = defaultLanguage;
		} else if (CheckLanguage(systemLanguage)) {
			lang = systemLanguage;
		}

		// langIndex is set before language because the language setter reloads the table, reading
		// column langIndex + 1.
		XLocalization.langIndex = langMap.IndexOf(lang);
		XLocalization.language = lang;

		Debug.Log("[Languages] Language set to: " + XLocalization.language);
	}

	private static bool CheckLanguage(string lang) {
		return langMap.Find(x => x == lang) != null;
	}
}
