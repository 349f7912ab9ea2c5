/*
 * On Start, or from the component's context menu, finds every loaded Text and sets its font to the
 * one the FontMap gives for the current language. Resources.FindObjectsOfTypeAll also returns
 * inactive objects and assets. A Text is skipped if it is listed directly or if its object's name
 * matches an ignored name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontsManager : MonoBehaviour
{
	public FontMap fontMap;
	public List<Text> ignoredTexts = new List<Text>();
	public List<string> ignoredGameObjectsWithNames = new List<string>();

	// Use this for initialization
	void Start()
	{
		ChangeFont();
	}

	[ContextMenu("ChangeFont")]
	public void ChangeFont()
	{
		Text[] texts = Resources.FindObjectsOfTypeAll<Text>();
		SwitchTexts(ignoredGameObjectsWithNames, texts);
	}

	private void SwitchTexts(List<string> ignoredGameObjectsWithNames, Text[] texts) {
		foreach (Text t in texts) {
			if (!ignoredTexts.Contains(t) && (!Containts(ignoredGameObjectsWithNames, t.gameObject))) {
				// The font is looked up again for each Text, so a missing font logs one error per
				// Text that is not ignored.
				Font newFont = XLocalization.GetCurrentFont(fontMap);
				if (newFont != null) {
					t.font = newFont;
				} else {
					Debug.LogError($"Font for current language not found. Current language is {XLocalization.language}");
				}
			}
		}
	}

	private bool Containts(List<string> ignoredGameObjectsWithNames, GameObject gameObjectIgnored) {
		foreach (string ignoredGameObjectsWithName in ignoredGameObjectsWithNames) {
			string goName = gameObjectIgnored.name;
			// Matches either the plain name or the name Unity gives an instantiated copy, so
			// "Panel" also matches "Panel(Clone)".
			if (ignoredGameObjectsWithName == goName || ignoredGameObjectsWithName + "(Clone)" == goName) {
				return true;
			}
		}
		return false;
	}
}
