using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Decides each physics step which control panel the player needs; UIChanger reads the result.
/// </summary>
public class PlayerState : MonoBehaviour {

    private GTAThirdPersonCharacter _mainChar;
    private GTAThirdPersonUserControl _userControl;

    private static PlayerState _instance;
    public static PlayerState Instance
    {
        get { return PlayerState._instance; }
    }

    [HideInInspector]
    public bool isCarEnterBtnActive = false;
    [HideInInspector]
    public bool isPickUpObjectBtnActive = false;

    public UIPanelState neededUIPanel;

    void Awake()
    {
        PlayerState._instance = this;

        _mainChar = GetComponent<GTAThirdPersonCharacter>();
        _userControl = GetComponent<GTAThirdPersonUserControl>();
    }

    void FixedUpdate()
    {
        if (_mainChar.SitInCarController != null && _mainChar.SitInCarController.Vehicle != null)
        {
            neededUIPanel = UIPanelState.inCar;
        }
        else
        {
            // Any weapon but noWeapon forces the fight panel even with no target; this operand is
            // evaluated when the first group is false, so currentWeapon must be set.
            if ((_mainChar && _mainChar.currentWeapon && FightningController.Instance.PossibleTarget) || _mainChar.currentWeapon.weaponID != Weapon.WeaponID.noWeapon)
                neededUIPanel = UIPanelState.fight;
            else
                neededUIPanel = UIPanelState.move; 
        }
    }
}
