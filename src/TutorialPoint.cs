/*
 * Runs one tutorial stage while the object is enabled. Enabling starts a coroutine that waits for
 * the player, shows the stage message and starts UI flashing. It also grants weapons with ammo,
 * saves the character's fly, pickup and climb flags, and applies this stage's values. Only after
 * that coroutine finishes does Update feed input-based progress into the parent TutorialQuest.
 * Disabling writes the saved flags back, takes back the granted ammo and the granted weapons that
 * the player did not have before, and stops the flashing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Characters.ThirdPerson;

public class TutorialPoint : MonoBehaviour {
    /// <summary>
    /// Selects which input Update turns into progress.
    /// </summary>
    [SerializeField] private TutorialQuest.TutorialStageType _tutorialStageType;
    [SerializeField] private UIElement[] _flashingUI = new UIElement[0];

    [SerializeField] private Weapon.WeaponID[] _givenWeapon = new Weapon.WeaponID[0];

    /// <summary>
    /// Given weapons the player already had; OnDisable leaves them.
    /// </summary>
    private List<Weapon.WeaponID> _ownWeapon = new List<Weapon.WeaponID>();

    [SerializeField] private string _message = string.Empty;

    private TutorialQuest _tutorialQuest;

    private const string _jump = "Jump";

    private const string _fire1 = "Fire1";

    private const string _nextWeapon = "NextWeapon";

    private const string _horizontal = "Horizontal";

    private const string _vertical = "Vertical";

    private const string _mouseX = "Mouse X";

    private const string _mouseY = "Mouse Y";

    private const string _enterBtn = "Submit";

    private const string _pickUpObjectBtn = "PickUpObject";

    /// <summary>
    /// Flags the character had before this stage; captured in Starting and written back in
    /// OnDisable.
    /// </summary>
    private bool _canFlyDefaultValue;

    private bool _canPickUpObjectsDefaultValue;

    private bool _canClimbDefaultValue;

    /// <summary>
    /// Values applied to the character while this stage is active.
    /// </summary>
    [SerializeField] private bool _canFly;

    [SerializeField] private bool _canPickUpObjects;

    [SerializeField] private bool _canClimb;

    /// <summary>
    /// Set true only at the end of Starting, so Update adds nothing before _tutorialQuest has been
    /// found.
    /// </summary>
    private bool _isStarted = false;

    private void OnTriggerEnter(Collider c) {
        if (c.gameObject.tag.Equals("Player")) {
            // Adds 1 whatever the stage type.
            _tutorialQuest.AddProgress(1);
        }
    }

    void Update() {
        if (!_isStarted) {
            return;
        }

        switch (_tutorialStageType) {
            case TutorialQuest.TutorialStageType.other:
                break;

            case TutorialQuest.TutorialStageType.lookAround:
                // Axis magnitudes are summed and scaled every frame, so progress grows with both
                // movement and frame count; mouse X 3 and Y -2 give 5, adding 0.05 that frame.
                float mouse = Mathf.Abs(CrossPlatformInputManager.GetAxis(_mouseX)) + Mathf.Abs(CrossPlatformInputManager.GetAxis(_mouseY));
                _tutorialQuest.AddProgress(mouse * 0.01f);
                break;

            case TutorialQuest.TutorialStageType.walkAround:
                // Holding both axes fully (1 and 1) adds 0.02 per frame.
                float keyboard = Mathf.Abs(CrossPlatformInputManager.GetAxis(_horizontal)) + Mathf.Abs(CrossPlatformInputManager.GetAxis(_vertical));
                _tutorialQuest.AddProgress(keyboard * 0.01f);
                break;

            case TutorialQuest.TutorialStageType.takeGun:
                // GetButtonDown fires once per press, so three presses add 1.02.
                if (CrossPlatformInputManager.GetButtonDown(_nextWeapon)) {
                    _tutorialQuest.AddProgress(0.34f);
                }
                break;

            case TutorialQuest.TutorialStageType.shoot:
                if (CrossPlatformInputManager.GetButtonDown(_fire1)) {
                    // Five presses add exactly 1.0.
                    _tutorialQuest.AddProgress(0.2f);
                }
                break;

            case TutorialQuest.TutorialStageType.jump:
                if (CrossPlatformInputManager.GetButtonDown(_jump)) {
                    _tutorialQuest.AddProgress(0.34f);
                }
                break;
        }
    }

    IEnumerator Starting() {
        // The player is polled every 0.1 s until one is tagged.
        GameObject goPlayer = GameObject.FindGameObjectWithTag("Player");

        while (!goPlayer) {
            yield return new WaitForSeconds(0.1f);
            goPlayer = GameObject.FindGameObjectWithTag("Player");
        }

        TutorialUI.Instance.SetMessage(_message);

        _tutorialQuest = GetComponentInParent<TutorialQuest>();

        foreach (UIElement item in _flashingUI) {
            UIChanger.Instance.StartFlashingUIElement(item);
        }

        foreach (Weapon.WeaponID item in _givenWeapon) {
            if (goPlayer.GetComponent<Inventory>().HasWeapon(item)) {
                _ownWeapon.Add(item);
            }
            goPlayer.GetComponent<Inventory>().AddWeapon(item);
            // Grants a large fixed ammo count; OnDisable takes the same count back.
            goPlayer.GetComponent<Inventory>().AddBullets(item, 999999);
        }

        if (goPlayer != null) {
            GTAThirdPersonCharacter tpc = goPlayer.GetComponent<GTAThirdPersonCharacter>();
            
            // Polls every 0.1 s until the character component is present.
            while (!tpc) {
                yield return new WaitForSeconds(0.1f);
                tpc = goPlayer.GetComponent<GTAThirdPersonCharacter>();
            }
            // Defaults are read before being overwritten so OnDisable can restore them.
            _canFlyDefaultValue = tpc.canFly;
            _canPickUpObjectsDefaultValue = tpc.CanPickUpObjects;
            _canClimbDefaultValue = tpc.canClimbing;

            tpc.canFly = _canFly;
            tpc.CanPickUpObjects = _canPickUpObjects;
            tpc.canClimbing = _canClimb;
        }

        _isStarted = true;
    }

    void OnEnable() {
        // Update idles again until the restarted coroutine has re-applied the stage.
        _isStarted = false;
        StartCoroutine(Starting());
    }

    void OnDisable() {
        GameObject goPlayer = GameObject.FindGameObjectWithTag("Player");
        
        // With no tagged player, or before Starting has applied the stage, the character restore is
        // skipped, but the flashing is still stopped below.
        GTAThirdPersonCharacter tpc = goPlayer == null ? null : goPlayer.GetComponent<GTAThirdPersonCharacter>();
        

        if (tpc != null && _isStarted) {
            tpc.canFly = _canFlyDefaultValue;
            tpc.CanPickUpObjects = _canPickUpObjectsDefaultValue;
            tpc.canClimbing = _canClimbDefaultValue;
            // The character is switched to no weapon before the granted weapons leave its
            // inventory.
            tpc.TakeWeapon(Weapon.WeaponID.noWeapon);
            foreach (Weapon.WeaponID item in _givenWeapon) {
                if (!_ownWeapon.Contains(item)) {
                    tpc.gameObject.GetComponent<Inventory>().RemoveWeapon(item);
                }
                tpc.gameObject.GetComponent<Inventory>().RemoveBullets(item, 999999);
            }
        }

        foreach (UIElement item in _flashingUI) {
            UIChanger.Instance.StopFlashingUIElement(item);
        }

        // With a DestroyableObject on this object, being disabled after Starting counts as 1 progress.
        if (_isStarted && GetComponent<DestroyableObject>() != null) {
            _tutorialQuest.AddProgress(1);
        }
    }
}
