/*
 * Loads one language column of a table from Resources into a key-to-text dictionary and returns
 * translations, falling back to the key itself. XLocalize components register their objects
 * through Get(GameObject, key), so a language change can reload the table and run each object's
 * LoadKey again. Load does nothing once the table is loaded, and setting language clears that flag
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public static class XLocalization
{
	public static string filePath = "Localization/loc";
	private static Dictionary<string, string> dictionary = new Dictionary<string, string>();
	private static FontMap fontmap;

	public static bool localizationLoaded = false;

	private static string currentLanguage = "English";
	public static string language {
		get { return currentLanguage; }

		set {
			// The reload and refresh happen before currentLanguage changes, and they read the
			// column chosen by langIndex rather than by the new name.
			localizationLoaded = false;
			Load();
			foreach (GameObject go in localizeGameObjects) {
				if (go != null) {
					go.GetComponent<XLocalize>().LoadKey();
				}
			}

			currentLanguage = value;
		}

	}

	public static int langIndex = 0;

	static List<GameObject> localizeGameObjects = new List<GameObject>();

	public static void Load() {
		if (!localizationLoaded) {
			dictionary.Clear();

			// "\r\n" is listed before "\n" so Windows line endings leave no stray carriage return.
			string[] lineSeperator = { "\r\n", "\n" };
			// A tab or a '|' both end a field, so a '|' inside a translation also starts a new
			// field.
			string[] fieldSeperator = { "\t", "|" };

			TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

			if (textAsset == null) {
				Debug.LogWarning("[Localization] Localization not found: " + filePath);
				return;
			}
			List<string> lines = textAsset.text.Split(lineSeperator, StringSplitOptions.None).ToList();

			// Starts at 1 to skip the header row.
			for (int i = 1; i < lines.Count; i++) {
				string line = lines[i];
				// Quotes are removed from the whole line, including any inside translations.
				line = line.Replace("\"", string.Empty);

				string[] s = line.Split(fieldSeperator, StringSplitOptions.None).ToArray();

				// Lines without a field for the current language, such as blank ones or a
				// missing translation, are skipped. The first copy of a duplicate key wins.
				if (s.Length > langIndex + 1) {
					if (!dictionary.ContainsKey(s[0])) {
						// With langIndex 1, the line a|b|c has three fields, passes 3 > 2, and
						// maps a to c.
						dictionary.Add(s[0], s[langIndex + 1]);
					} else {
						Debug.LogErrorFormat("Dictionary already contain key: {0}", s[0]);
					}
				}
			}

			// Set only after a successful read; a missing asset leaves the flag false, so later
			// calls try again.
			localizationLoaded = true;
		}
	}

	public static string Get(string key) {
		// This overload does not trigger Load; before loading it returns the key.
		if (localizationLoaded && dictionary.ContainsKey(key)) {
			return dictionary[key];
		} else {
			return key;
		}
	}

	public static string Get(GameObject currentGameObject, string key) {
		bool addGo = true;

		// Each object is registered once; the scan is linear in the number registered.
		foreach (GameObject go in localizeGameObjects) {
			if (go == currentGameObject) {
				addGo = false;
			}
		}
		if (addGo) {
			localizeGameObjects.Add(currentGameObject);
		}

		if (localizationLoaded) {
			// Unlike Get(key), an empty translation counts as missing and the key is returned.
			if (dictionary.ContainsKey(key) && dictionary[key] != string.Empty) {
				return dictionary[key];
			} else {
				Debug.LogWarning("[Localization] Could not find the key " + key);
			}
		}

		return key;
	}

	public static void Set(string key, string value) {
		if (!localizationLoaded) {
			// Loading first matters because Load clears the dictionary while the table is not
			// loaded, which would erase the value set here.
			Load();
		}
		if (dictionary.ContainsKey(key)) {
			// Rebuilds the dictionary in the same key order, with the new value in place of the
			// old one.
			Dictionary<string, string> oldDictionary = new Dictionary<string, string>(dictionary);
			List<string> keys = new List<string>(dictionary.Keys);
			dictionary.Clear();
			foreach (string k in keys) {
				if (k == key) {
					dictionary.Add(key, value);
				} else {
					dictionary.Add(k, oldDictionary[k]);
				}
			}

		} else {
			dictionary.Add(key, value);
		}
	}

	public static Font GetCurrentFont(FontMap data)
	{
		// Loads the table if needed, then looks up the font by language name, such as "English".
		Load();

		if (data != null)
			return data.GetFontByID(language);
		else
			return null;
	}
}
