/*
 * On start, hides each listed UI element through the tutorial UI of the ShortTutorialStep on this
 * object; RequireComponent makes sure that step is present.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ShortTutorialStep))]
public class ButtonHiderShortTutorial : MonoBehaviour {

    ShortTutorialStep shortTutorialStep;
    [SerializeField]
    List<UIElement> elementsToHide = new List<UIElement>();


	void Start () {
        shortTutorialStep = GetComponent<ShortTutorialStep>();
        foreach (var elementType in elementsToHide)
        {
            UIManagebleElement button = GTAUIManager.Instance.UIElementToButton(elementType);
            shortTutorialStep._tutorialUI.HideElement(button);
        }
        
    }
	

}
