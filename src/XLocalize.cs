/*
 * Sets this object's Text to the translation of Key on Awake and again on each language change,
 * after registering the object with XLocalization.
 */
using UnityEngine;
using UnityEngine.UI;

public class XLocalize : MonoBehaviour {

	public string Key;

	[HideInInspector]
	public string filePath;

	private void Awake() {
		LoadKey();
	}

	public void LoadKey() {
		if (GetComponent<Text>() != null) {
			GetComponent<Text>().text = XLocalization.Get(gameObject, Key);
		}
	}
}
