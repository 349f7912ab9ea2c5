/*
 * Tutorial step that highlights each listed element the way PushAnywhereTutorialStep does and
 * hooks a click counter onto those of Button type. The step ends once pushCount clicks have landed
 * across them in total. EndTutorialStep unhooks the counter before clearing the UI and moving the
 * tutorial on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PushButtonsTutorialStep : ShortTutorialStep
{
    /// <summary>
    /// This is the total across all hooked buttons; with pushCount 2, either two clicks on one
    /// button or one click on each ends the step.
    /// </summary>
    int currentPushCount;
    List<Button> pushedButtons = new List<Button>();

    [SerializeField]
    public List<UIElement> buttonsToPush = new List<UIElement>();

    [SerializeField]
    public AllotmentSettings[] allotmentSettings = new AllotmentSettings[0];

    public int pushCount = 1;

    public Vector2 UIMessageBoxPosition = Vector2.zero;


    protected virtual void Start()
    {
        _tutorialUI.SetMessage(_message);
        _tutorialUI.SetTextBarPosition(UIMessageBoxPosition.x, UIMessageBoxPosition.y);
        for (int i = 0; i < buttonsToPush.Count; i++)
        {
            var button = UIChanger.Instance.GetButtonByType(buttonsToPush[i]);
            _tutorialUI.AllotUIElement(
                button,
                allotmentSettings[i].useArrow, allotmentSettings[i].arrowZRotation,
                allotmentSettings[i].useTap, allotmentSettings[i].tapZRotation,
                allotmentSettings[i].useOutline, allotmentSettings[i].outlineColor,
                allotmentSettings[i].outlineRadius, animateOutline: allotmentSettings[i].animateOutline);

            // Elements of other types are highlighted but not counted.
            if (button.type == UIElementType.Button)
            {
                var btn = button.GetComponent<Button>();
                btn.onClick.AddListener(CountUp);
                pushedButtons.Add(btn);
            }

        }
    }

    protected virtual void CountUp()
    {
        currentPushCount++;
        if (currentPushCount >= pushCount)
        {
            EndTutorialStep();
        }
    }

    public virtual void EndTutorialStep()
    {
        // The scene buttons outlive the step, so without removing the listener, later clicks would
        // call CountUp again and advance the tutorial further.
        foreach (var btn in pushedButtons)
            btn.onClick.RemoveListener(CountUp);
        _tutorialUI.ClearUI();
        _tutorial.NextStep();
    }

}
