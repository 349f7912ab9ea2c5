/*
 * Extends PushButtonsTutorialStep with extra content placed through the tutorial UI after the base
 * setup: buttons created from prefabs, titles on existing elements, and custom animations. Each
 * content array is paired by index with its own settings array. The placement values are passed as
 * given to the UI's AddButton and AddCustomAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushButtonsTutorialStepWithAdditionalEffects : PushButtonsTutorialStep
{

    [System.Serializable]
    public class ButtonSettings : PositionSettings
    {
        /// <summary>
        /// When true, clicking the added button ends the step at once, whatever the push count.
        /// </summary>
        public bool endOnClick = true;
    }

    [System.Serializable]
    public class TitleSettings
    {
        public bool inside = false;
        public string titleText = "";
    }

    [System.Serializable]
    public class PositionSettings
    {
        public float xPresentOfScreen = 0;
        public float yPresentOfScreen = 0;
    }


    [SerializeField]
    public Button[] buttonToAddPrefabs = new Button[0];

    /// <summary>
    /// Needs an entry for each prefab in buttonToAddPrefabs, at the same index.
    /// </summary>
    [SerializeField]
    public ButtonSettings[] buttonSettings = new ButtonSettings[0];


    [SerializeField]
    public UIElement[] elementsToAddTitle = new UIElement[0];

    /// <summary>
    /// Needs an entry for each element in elementsToAddTitle, at the same index.
    /// </summary>
    [SerializeField]
    public TitleSettings[] titleSettings = new TitleSettings[0];


    [SerializeField]
    public RectTransform[] animationToAddPrefabs = new RectTransform[0];

    /// <summary>
    /// Needs an entry for each prefab in animationToAddPrefabs, at the same index.
    /// </summary>
    [SerializeField]
    public PositionSettings[] animationSettings = new PositionSettings[0];





    protected override void Start()
    {
        // The base call shows the message and hooks the counted buttons before the extras are
        // added.
        base.Start();
        for (int i = 0; i < buttonToAddPrefabs.Length; i++)
        {
            var button = _tutorialUI.AddButton(buttonToAddPrefabs[i], buttonSettings[i].xPresentOfScreen, buttonSettings[i].yPresentOfScreen);
            if (buttonSettings[i].endOnClick)
                button.onClick.AddListener(EndTutorialStep);

        }

        for (int i = 0; i < elementsToAddTitle.Length; i++)
        {
            _tutorialUI.AddTitle(elementsToAddTitle[i], titleSettings[i].titleText, titleSettings[i].inside);

        }

        for (int i = 0; i < animationToAddPrefabs.Length; i++)
        {
            _tutorialUI.AddCustomAnimation(animationToAddPrefabs[i], animationSettings[i].xPresentOfScreen, animationSettings[i].yPresentOfScreen);
        }
    }


}
