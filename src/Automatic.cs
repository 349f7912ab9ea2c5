/*
 * Declares a weapon type that adds nothing and takes all its behaviour from RangedWeapon.
 */
using UnityEngine;

public class Automatic : RangedWeapon {
}
