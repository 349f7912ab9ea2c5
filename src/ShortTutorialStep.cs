/*
 * Base data for a tutorial step: an action type, a message, and the tutorial and UI references
 * that ShortTutorial fills in its Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortTutorialStep : MonoBehaviour {

    [SerializeField]
    public ShortTutorialStepActionType _actionType;

    [SerializeField]
    protected string _message = "";


    public ShortTutorial _tutorial { get; set; }

    public ShortTutorialUI _tutorialUI { get; set; }


}
