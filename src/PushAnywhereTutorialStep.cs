/*
 * Tutorial step that shows its message at a set position, highlights each listed UI element using
 * the AllotmentSettings at the same index, and advances the tutorial on the next mouse press
 * anywhere. AllotmentSettings describes one highlight: an optional arrow and tap marker, each with
 * a z rotation, plus an optional outline with color, radius and animation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



[System.Serializable]
public class AllotmentSettings
{
    public bool useArrow = true;
    public float arrowZRotation = 0;
    public bool useTap = true;
    public float tapZRotation = 0;
    public bool useOutline = false;
    public string name = "";
    public Color outlineColor = Color.black;
    public int outlineRadius = 1;
    public bool animateOutline = false;

}

public class PushAnywhereTutorialStep : ShortTutorialStep
{


    [SerializeField]
    public List<UIElement> buttonsToAllot = new List<UIElement>();

    /// <summary>
    /// Needs at least as many entries as buttonsToAllot, matched by index.
    /// </summary>
    [SerializeField]
    public AllotmentSettings[] allotmentSettings = new AllotmentSettings[0];

    public Vector2 UIMessageBoxPosition = Vector2.zero;


    protected virtual void Start()
    {
        _tutorialUI.SetMessage(_message);
        _tutorialUI.SetTextBarPosition(UIMessageBoxPosition.x, UIMessageBoxPosition.y);
        for (int i = 0; i < buttonsToAllot.Count; i++)
        {
            var button = UIChanger.Instance.GetButtonByType(buttonsToAllot[i]);
            _tutorialUI.AllotUIElement(button, allotmentSettings[i].useArrow, allotmentSettings[i].arrowZRotation,
                                                              allotmentSettings[i].useTap, allotmentSettings[i].tapZRotation,
                                                              allotmentSettings[i].useOutline, allotmentSettings[i].outlineColor,
                allotmentSettings[i].outlineRadius, animateOutline: allotmentSettings[i].animateOutline);
        }
    }

    protected virtual void Update()
    {
        // Update still runs while ShortTutorial holds timeScale at 0, so the press is still
        // detected.
        if (Input.GetMouseButtonDown(0))
            EndTutorialStep();
    }

    public virtual void EndTutorialStep()
    {

        // The highlights are cleared before NextStep activates the next step, which sets up its
        // own.
        _tutorialUI.ClearUI();
        _tutorial.NextStep();
    }
}
