/*
 * Declares only a constant holding a relative path for a font map asset.
 */
using UnityEngine;

public class CreateFontMap
{
	const string ASSET_NAME = "Localization/FontMap.asset";
}
