/*
 * Attack either spawns the projectile half a unit ahead along the aim, tagging a rocket with the
 * shooter, or casts a ray through everything within range and damages the first hit that doesn't
 * belong to the shooter's hierarchy.
 */
using UnityEngine;

/// <summary>
/// Fires along the aim and spends one bullet a shot: a hitscan shot, or the projectile when one is
/// set (the rocket launcher's rocket).
/// </summary>
public class RangedWeapon : Weapon
{
    public Transform projectile;

    protected override bool UsesAmmo
    {
        get { return true; }
    }

    protected override void Attack()
    {
        // The root object stands for the shooter: its colliders are skipped and it is named as the
        // source of the damage.
        Transform shooter = transform.root;
        Vector3 origin = transform.position;
        Vector3 direction = AimDirection(origin);
        if (projectile)
        {
            Transform shot = Instantiate(projectile, origin + direction * 0.5f, Quaternion.LookRotation(direction));
            RocketOneShoot rocket = shot.GetComponent<RocketOneShoot>();
            if (rocket)
            {
                rocket.Source = shooter.gameObject;
            }
            // A projectile shot deals no damage here; only the spawned object can.
            return;
        }
        // Trigger colliders are ignored, so trigger volumes neither stop nor receive the shot.
        foreach (RaycastHit hit in Physics.RaycastAll(origin, direction, range, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.transform.root == shooter)
            {
                continue;
            }
            // DestroyableObject is searched up the hierarchy while IFire is read only from the hit
            // collider itself, so a single hit can feed both.
            DestroyableObject target = hit.collider.GetComponentInParent<DestroyableObject>();
            if (target)
            {
                target.TakeDamage(damage, shooter.gameObject);
            }
            IFire fire = hit.collider.GetComponent<IFire>();
            if (fire != null)
            {
                fire.DealFireDamage(damage);
            }
            // Only one hit is handled: the loop stops at the first collider outside the shooter,
            // whether or not it took damage.
            break;
        }
    }
}
