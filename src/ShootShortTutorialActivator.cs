/*
 * Activator that starts its tutorial once the player holds any listed gun or fireball, the hit
 * button is active, and the condition has held for more than delay seconds. It replaces the base
 * Awake without the level-up subscription, so readiness comes only from that delay.
 */
using UnityEngine;

public class ShootShortTutorialActivator : ShortTutorialActivator {

    [SerializeField] private float delay;
    /// <summary>
    /// Time is added only on frames where Condition is true and is never reset, so those frames
    /// need not be consecutive.
    /// </summary>
    private float currentDelay;

	protected override void Awake() {
		FEC = FindObjectOfType<FirstExpirienceController>();

    }

	protected override void Update() {
		if (FEC.GetProgress(_tutorialType)) {
			Destroy(this);
		}

		if (!activated) {
			if (Condition()) {

                // The check comes before the addition, so readiness arrives one frame after
                // currentDelay passes delay; with delay 0, the tutorial starts on the second frame
                // the condition holds.
                if (currentDelay > delay)
                {
                    SetReady();
                }
                currentDelay += Time.deltaTime;

                if (ready) {
					// If the controller refuses, for example because another tutorial is running,
					// activated stays false and the request is retried the next frame.
					activated = FEC.StartTutorial(_tutorialType);
				}
			}
		}
	}

	protected override bool Condition() {
		bool condition = false;

        
        
        // If no object is tagged Player, or it has no Inventory, the condition stays false.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (player!=null)
        {
            Inventory inventory = player.GetComponent<Inventory>();
            if (inventory!=null)
            {
                bool isGun = inventory.HasWeapon(Weapon.WeaponID.automatic) || inventory.HasWeapon(Weapon.WeaponID.pistol)
                             || inventory.HasWeapon(Weapon.WeaponID.shotgun) || inventory.HasWeapon(Weapon.WeaponID.rocketgun)
                             || inventory.HasWeapon(Weapon.WeaponID.fireBall1) || inventory.HasWeapon(Weapon.WeaponID.fireBall2)
                             || inventory.HasWeapon(Weapon.WeaponID.fireBall3) || inventory.HasWeapon(Weapon.WeaponID.fireBall4)
                             || inventory.HasWeapon(Weapon.WeaponID.fireBall5);

                
                if (isGun)
                {
                    UIManagebleElement hitButton = GTAUIManager.Instance.UIElementToButton(UIElement.hitButton);
                    condition = (hitButton != null) && (hitButton.gameObject.activeInHierarchy);
                }
            }
        }
        
        


		return condition;
	}

    private void SetReady()
    {
        ready = true;
    }

}
