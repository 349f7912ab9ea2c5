/*
 * Clicking the Button on this object saves charID as the selected character, which notifies every
 * subscribed replacer.
 */
using UnityEngine;
using MainCharacter;

public class SetCharacterIDBtn : MonoBehaviour {

	public int charID;
	// Use this for initialization
	void Start () {
		if (GetComponent<UnityEngine.UI.Button> ()) {
			GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (Set);
		}
	}

	void Set(){
		StaticParams.SetCharID (charID);
	}
}
