/*
 * Keeps two parallel lists, weapon ids and bullet counts, where entry i of one belongs to entry i
 * of the other. Every add and remove changes both lists together so they stay aligned. Bullet
 * queries and changes look up the weapon's index first and do nothing for a weapon that isn't
 * carried.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The weapons a character carries and their bullets. Unarmed (noWeapon) is always at hand.
/// </summary>
public class Inventory : MonoBehaviour
{
    [SerializeField] private List<Weapon.WeaponID> _weapons = new List<Weapon.WeaponID>();
    [SerializeField] private List<int> _bullets = new List<int>();

    public bool HasWeapon(Weapon.WeaponID id)
    {
        // noWeapon counts as carried without ever being stored in the list.
        return id == Weapon.WeaponID.noWeapon || _weapons.Contains(id);
    }

    public int BulletsCount(Weapon.WeaponID id)
    {
        int i = _weapons.IndexOf(id);
        // A weapon that isn't carried reads as 0 bullets, and so does noWeapon, since AddWeapon
        // never stores it.
        return i < 0 ? 0 : _bullets[i];
    }

    public void AddWeapon(Weapon.WeaponID id)
    {
        // Duplicates and noWeapon are skipped, so AddWeapon stores each id at most once, and
        // always with 0 bullets.
        if (!HasWeapon(id))
        {
            _weapons.Add(id);
            _bullets.Add(0);
        }
    }

    /// <summary>
    /// Drops the weapon and its bullets; a character holding it goes unarmed.
    /// </summary>
    public void RemoveWeapon(Weapon.WeaponID id)
    {
        int i = _weapons.IndexOf(id);
        if (i < 0)
        {
            return;
        }
        _weapons.RemoveAt(i);
        // Removing the same index from both lists keeps them aligned.
        _bullets.RemoveAt(i);
        GTAThirdPersonCharacter character = GetComponent<GTAThirdPersonCharacter>();
        if (character && character.currentWeapon && character.currentWeapon.weaponID == id)
        {
            character.TakeWeapon(Weapon.WeaponID.noWeapon);
        }
    }

    public void AddBullets(Weapon.WeaponID id, int count)
    {
        int i = _weapons.IndexOf(id);
        if (i >= 0)
        {
            _bullets[i] += count;
        }
    }

    public void RemoveBullets(Weapon.WeaponID id, int count)
    {
        int i = _weapons.IndexOf(id);
        if (i >= 0)
        {
            // The count floors at 0, so removing 5 of 3 bullets leaves 0.
            _bullets[i] = Mathf.Max(_bullets[i] - count, 0);
        }
    }
}
