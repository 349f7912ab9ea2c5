/*
 * Activator that is ready from Awake and starts its tutorial when the Player-tagged object's
 * Inventory holds any listed gun or fireball and the take-gun button is active in the hierarchy.
 * It is checked each frame by the base Update.
 */
using UnityEngine;

public class TakeGunShortTutorialActivator : ShortTutorialActivator {

	protected override void Awake() {
		FEC = FindObjectOfType<FirstExpirienceController>();
        ready = true;
	}

	protected override bool Condition() {
		bool condition = false;



		// If there is no Player-tagged object, no Inventory, or no listed weapon, the condition
		// stays false and no tutorial starts that frame.
		GameObject player = GameObject.FindGameObjectWithTag("Player");

		if (player != null) {
			Inventory inventory = player.GetComponent<Inventory>();
			if (inventory != null) {
				bool isGun = inventory.HasWeapon(Weapon.WeaponID.automatic) || inventory.HasWeapon(Weapon.WeaponID.pistol)
					 || inventory.HasWeapon(Weapon.WeaponID.shotgun) || inventory.HasWeapon(Weapon.WeaponID.rocketgun)
					 || inventory.HasWeapon(Weapon.WeaponID.fireBall1) || inventory.HasWeapon(Weapon.WeaponID.fireBall2)
					 || inventory.HasWeapon(Weapon.WeaponID.fireBall3) || inventory.HasWeapon(Weapon.WeaponID.fireBall4)
					 || inventory.HasWeapon(Weapon.WeaponID.fireBall5);


				if (isGun) {
					// The button must exist and be active in the hierarchy; being active on its
					// own object alone is not enough.
					UIManagebleElement takeGunButton = GTAUIManager.Instance.UIElementToButton(UIElement.takeGun);
					condition = (takeGunButton != null) && (takeGunButton.gameObject.activeInHierarchy);
				}
			}
		}




		return condition;
	}
	

}
