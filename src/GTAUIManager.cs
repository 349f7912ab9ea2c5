/*
 * Owns the on-screen control panels as a singleton. Setting UIType shows one panel and hides the
 * previous one. It applies that panel's pause and minimap flags and rebuilds the list of active
 * buttons from the shown panel plus the always-visible universal panel. Button lookups, show/hide
 * and highlighting act only on that list. Flashing requests are kept by element type, so they
 * carry over to the matching buttons of whatever panel is shown later.
 */
using System.Collections.Generic;
using UnityEngine;

public class GTAUIManager : MonoBehaviour
{
    private UIManageblePanel _missionCompleteWindow;
    [HideInInspector]
    public UIManageblePanel _missionAcceptWindow;
    [SerializeField]
    private UIManageblePanel _charPanel;
    [SerializeField]
    private UIManageblePanel _charMovePanel;
    [SerializeField]
    private UIManageblePanel _universalPanel;
    [SerializeField]
    private UIManageblePanel _charFightPanel;
    [SerializeField]
    private UIManageblePanel _charJoystickPanel;
    [SerializeField]
    private UIManageblePanel[] _carControllerPanels;
    [SerializeField]
    private GameObject _minimapKostil;
    [SerializeField]
    private GameObject _missionCompleteWindowPrefab;

    /// <summary>
    /// Current panel's buttons first, then the universal panel's; rebuilt on every switch.
    /// </summary>
    List<UIManagebleElement> _activeButtons = new List<UIManagebleElement>();

    UIPanelState panelState;
    public UIPanelState UIType
    {
        get { return panelState; }
        set
        {
            // The field is stored before switching, so UIType reports the new state even while
            // SwitchPanel runs.
            panelState = value;
            SwitchPanel(panelState);
        }
    }

    UIManageblePanel CurrentPanel;

    static GTAUIManager _instance;
    public static GTAUIManager Instance
    {
        get { return _instance; }
    }

    void SwitchPanel(UIPanelState newPanelState)
    {
        GameObject newPanel = null;
        switch (newPanelState)
        {
            case UIPanelState.move:
                newPanel = _charMovePanel.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.fight:
                newPanel = _charFightPanel.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.inCar:
                // Wraps the stored input type into range; with 3 car panels, an inputType of 4
                // becomes 1 and is written back.
                GTACarInputTypesMeneger.inputType = GTACarInputTypesMeneger.inputType % _carControllerPanels.Length;
                newPanel = _carControllerPanels[GTACarInputTypesMeneger.inputType].gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.universal:
                newPanel = _universalPanel.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.character:
                newPanel = _charPanel.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.missionComplete:
                // A new window is instantiated on each switch to this state.
                _missionCompleteWindow = Instantiate(_missionCompleteWindowPrefab).GetComponent<UIManageblePanel>();
                newPanel = _missionCompleteWindow.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
            case UIPanelState.missionAccept:
                newPanel = _missionAcceptWindow.gameObject;
                if (CurrentPanel != null)
                    CurrentPanel.gameObject.SetActive(false);
                break;
        }

        newPanel.SetActive(true);
        // Pause follows the shown panel, so switching to a panel without pauseNeeded unpauses the
        // game.
        AppInfo.Instance.Pause = newPanel.GetComponent<UIManageblePanel>().pauseNeeded;

        CurrentPanel = newPanel.GetComponent<UIManageblePanel>();

        if (CurrentPanel.useMinimapKostil)
            _minimapKostil.SetActive(true);
        else
            _minimapKostil.SetActive(false);

        // The joystick stays visible in every state except inCar.
        _charJoystickPanel.gameObject.SetActive(newPanelState != UIPanelState.inCar);
        _universalPanel.gameObject.SetActive(true);

        _activeButtons.Clear();
        AddButtonsInCurrentPanelToList();
        AddButtonsInUniversalPanelToList();

        // Reapplies the stored flashing requests to the new set of buttons.
        UpdateFlashing();
    }

    #region работа с кнопками
    /// <summary>
    /// Linear search returning the first match, so a current-panel button wins over a
    /// universal-panel button of the same type; returns null for types not on either panel.
    /// </summary>
    public UIManagebleElement UIElementToButton(UIElement uiElement)
    {
        int count = _activeButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (_activeButtons[i].uiType == uiElement)
                return _activeButtons[i];
        }

        return null;
    }
    public void StartFlashingUIElement(UIElement uiElement)
    {
        // The list holds each type at most once, so a single Stop call ends flashing however many
        // Start calls came before.
        if (!flashingButtons.Contains(uiElement))
            flashingButtons.Add(uiElement);

        UpdateFlashing();
    }
    public void StopFlashingUIElement(UIElement uiElement)
    {
        if (flashingButtons.Contains(uiElement))
            flashingButtons.Remove(uiElement);

        UpdateFlashing();
    }
    List<UIElement> flashingButtons = new List<UIElement>();
   void UpdateFlashing()
   {
        foreach (var button in _activeButtons)
        {
            if (flashingButtons.Contains(button.uiType))
                AddFlashing(button);
            else
                RemoveFlashing(button);
        }

    }

    void AddFlashing(UIManagebleElement button)
    {
        if (button.gameObject.GetComponent<FlashingImage>() == null)
            button.gameObject.AddComponent<FlashingImage>();
    }

    void RemoveFlashing(UIManagebleElement button)
    {
        // Unity's null check skips buttons that have been destroyed since the list was built.
        if (button)
            if (button.GetComponent<FlashingImage>() != null)
                Destroy(button.GetComponent<FlashingImage>());
    }

    /// <summary>
    /// Unlike flashing, highlighting is not remembered: it is added only to the button present now
    /// and is lost if that button's panel is replaced.
    /// </summary>
    public void StartHighlightingUIElement(UIElement uiElement)
    {
        UIManagebleElement button = UIElementToButton(uiElement);
        if (button != null)
            if (button.gameObject.GetComponent<HighlightingImage>() == null)
                button.gameObject.AddComponent<HighlightingImage>();
    }
    public void StopHighlightingUIElement(UIElement uiElement)
    {
        UIManagebleElement button = UIElementToButton(uiElement);
        if (button != null)
        {
            HighlightingImage highlighting = button.gameObject.GetComponent<HighlightingImage>();
            if (highlighting != null)
                Destroy(highlighting);
        }
    }

    public void ShowUIElement(UIElement uiElement)
    {
        UIManagebleElement button = UIElementToButton(uiElement);
        if(button != null)
            button.gameObject.SetActive(true);
    }
    public void HideUIElement(UIElement uiElement)
    {
        UIManagebleElement button = UIElementToButton(uiElement);
        if (button != null)
            button.gameObject.SetActive(false);
    }
    #endregion

    void AddButtonsInCurrentPanelToList()
    {
        foreach (var i in CurrentPanel._buttons)
            _activeButtons.Add(i);
    }
    void AddButtonsInUniversalPanelToList()
    {
        foreach (var i in _universalPanel._buttons)
            _activeButtons.Add(i);
    }

    void Awake()
    {
        // Only the first instance becomes Instance; later ones remove just this component, not
        // their GameObject.
        if (_instance == null)
            _instance = this;
        else
            Destroy(this); // на всякий случай

        foreach (var i in _carControllerPanels)
            i.gameObject.SetActive(false);

        _charMovePanel.gameObject.SetActive(false);
        _charFightPanel.gameObject.SetActive(false);
        _universalPanel.gameObject.SetActive(true);
        _charJoystickPanel.gameObject.SetActive(true);
        // Calls SwitchPanel directly, so panelState keeps its default value until UIType is first
        // assigned.
        SwitchPanel(UIPanelState.move);
    }
}
