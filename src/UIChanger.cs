/*
 * Keeps GTAUIManager's panels and camera in step with PlayerState each physics step. Until an
 * object tagged "Player" is found, it only searches for one. Once found, it switches to the panel
 * PlayerState asks for, swaps between the RCC vehicle camera and CameraFollowChar, and shows or
 * hides the car-enter and super power buttons from PlayerState flags. Its public button methods
 * pass straight through to GTAUIManager.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class UIChanger : MonoBehaviour
{
    Transform target;
    GTAThirdPersonCharacter _mainChar;
    GTAThirdPersonUserControl _userControl;

    static UIChanger _instance;
    public static UIChanger Instance
    {
        get { return _instance; }
    }

    GTAUIManager uiManager;
    void Awake()
    {
        // Only the first instance becomes Instance; duplicates remove just this component.
        if (_instance == null)
            _instance = this;
        else
            Destroy(this); // на всякий случай
        // Expects GTAUIManager on the same GameObject; every later call goes through this
        // reference.
        uiManager = GetComponent<GTAUIManager>();
    }

    void FixedUpdate()
    {
        if (_mainChar == null)
        {
            FindCharacter();
            // Nothing else runs on a step where the character was still missing, even if it was
            // found on that step.
            return;
        }

        UpdatePanels();

        // Sets visibility every step; the buttons are found only if they are on the current or
        // universal panel.
        if (PlayerState.Instance.isCarEnterBtnActive)
            uiManager.ShowUIElement(UIElement.carEnterButton);
        else
            uiManager.HideUIElement(UIElement.carEnterButton);

        if (PlayerState.Instance.isPickUpObjectBtnActive)
            uiManager.ShowUIElement(UIElement.superPowerButton);
        else
            uiManager.HideUIElement(UIElement.superPowerButton);
    }

    void UpdatePanels()
    {
        UIPanelState curPanelState = uiManager.UIType;
        UIPanelState neededPanelState = PlayerState.Instance.neededUIPanel;
        // Switching happens only on a difference, so the panel is not rebuilt each step; any other
        // current state is replaced as soon as the needed state is move, fight or inCar.
        if (neededPanelState != curPanelState) // если панель не следит за игроком, то переключить
        {
            switch (neededPanelState)
            {
                case UIPanelState.move:
                    SwitchToCharMove();
                    break;
                case UIPanelState.fight:
                    SwitchToCharFight();
                    break;
                case UIPanelState.inCar:
                    SwitchToCar();
                    break;
            }
        }
    }
    void FindCharacter()
    {
        GameObject mainChar = GameObject.FindWithTag("Player");
        if (mainChar != null)
        {
            _mainChar = mainChar.GetComponent<GTAThirdPersonCharacter>();
            _userControl = mainChar.GetComponent<GTAThirdPersonUserControl>();
        }
    }

    /// <summary>
    /// Returns the vehicle set by the last SwitchToCar, even after the character has left it.
    /// </summary>
    public Transform GetTargetCar()
    {
        return target;
    }
    /// <summary>
    /// Expects the character to be in a vehicle; SitInCarController and Vehicle are read without
    /// checks.
    /// </summary>
    public void SwitchToCar()
    {
        Transform t = _mainChar.SitInCarController.Vehicle.transform;
        if (t == null)
            return;
        target = t;

        uiManager.UIType = UIPanelState.inCar;
        // The camera is only handed over while the character camera is active, so repeat calls do
        // not reset the vehicle camera.
        if (RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled)
        {
            RCC_Camera.Instance.SetPlayerCar(target.gameObject);
            RCC_Camera.Instance.enabled = true;
            RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled = false;
        }
    }
    public void SwitchToCharMove()
    {
        uiManager.UIType = UIPanelState.move;

        // The RCC camera is off and the character camera on for both move and fight.
        RCC_Camera.Instance.enabled = false;
        RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled = true;
    }
    public void SwitchToCharFight()
    {
        uiManager.UIType = UIPanelState.fight;

        RCC_Camera.Instance.enabled = false;
        RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled = true;
    }

    #region работа с кнопками
    public void ShowUIElement(UIElement uiElement)
    {
        uiManager.ShowUIElement(uiElement);
    }
    public void HideUIElement(UIElement uiElement)
    {
        uiManager.HideUIElement(uiElement);
    }

    public void StartFlashingUIElement(UIElement uiElement)
    {
        uiManager.StartFlashingUIElement(uiElement);
    }
    public void StopFlashingUIElement(UIElement uiElement)
    {
        uiManager.StopFlashingUIElement(uiElement);
    }

    public void StartHightLightingUIElement(UIElement uiElement)
    {
        uiManager.StartHighlightingUIElement(uiElement);
    }
    public void StopHightLightingUIElement(UIElement uiElement)
    {
        uiManager.StopHighlightingUIElement(uiElement);
    }
    
    public UIManagebleElement GetButtonByType(UIElement uiElement)
    {
        return uiManager.UIElementToButton(uiElement);
    }
    #endregion
}
