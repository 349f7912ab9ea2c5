/*
 * Loads the WeaponAsset from Resources on first access to Instance, caches it, and looks weapons
 * up by id.
 */
using UnityEngine;

/// <summary>
/// Maps each weapon id to its weapon prefab (Resources/WeaponAsset).
/// </summary>
public class WeaponAsset : ScriptableObject
{
    private static WeaponAsset instance;

    public Weapon[] weapons = new Weapon[0];

    public static WeaponAsset Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<WeaponAsset>("WeaponAsset");
            }
            return instance;
        }
    }

    public Weapon GetWeapon(Weapon.WeaponID id)
    {
        // Linear scan: the first match wins, null or destroyed slots are skipped, no match gives
        // null.
        foreach (Weapon weapon in weapons)
        {
            if (weapon && weapon.weaponID == id)
            {
                return weapon;
            }
        }
        return null;
    }
}
