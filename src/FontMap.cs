/*
 * Maps language names to fonts in an asset that can be created from the editor menu. GetFontByID
 * returns the font of the first pair whose lang equals the id, or null when no pair matches or the
 * list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "FontMap", menuName = "Localization/FontMap", order = 1)]
public class FontMap : ScriptableObject
{
	public List<LangFontPair> langfontpairs;

	public Font GetFontByID(string id)
	{
		if (langfontpairs.Count>0)
		{
			LangFontPair pair = langfontpairs.Find(x => x.lang == id);
			return pair != null ? pair.font : null;
		}
		else
			return null;
	}
}


[System.Serializable]
public class LangFontPair
{
	public string lang;
	public Font font;
}
