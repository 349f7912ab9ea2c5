/*
 * Activator that becomes ready _delay seconds after Awake and then, through the base Update,
 * starts its tutorial once the quest button is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetQuestShortTutorialActivator : ShortTutorialActivator {

    [SerializeField]
    float _delay = 1;

	protected override void Awake() {
        FEC = FindObjectOfType<FirstExpirienceController>();

        Invoke("SetReady", _delay);
    }

	protected override bool Condition() {
        UIManagebleElement qButton = GTAUIManager.Instance.UIElementToButton(UIElement.questButton);


        return qButton.gameObject.activeInHierarchy;
	}

    private void SetReady()
    {
        ready = true;
    }
	


}
