using UnityEngine;

/// <summary>
/// A weapon in a character's hand. The holder steps it with ManualUpdate; a plain Weapon strikes
/// what is in reach in front of the holder (fists, bats, knife).
/// </summary>
public class Weapon : MonoBehaviour
{
    public enum WeaponID
    {
        noWeapon = 0,
        knife,
        baseBallRed,
        baseBallWood,
        baseBallMetalic,
        molotov,
        fireBall1,
        fireBall2,
        fireBall3,
        fireBall4,
        fireBall5,
        automatic,
        shotgun,
        pistol,
        rocketgun
    }

    public WeaponID weaponID;
    public float damage = 10f;
    public float range = 1.5f;
    public float attackInterval = 0.5f;
    [SerializeField] private int _weaponAmmo;

    private float _nextAttackTime;
    private float _attackDelay = -1f;
    protected bool _attacking;
    private bool _aimed;
    private Vector3 _aimPoint;

    // A weapon held by a character with an Inventory spends the inventory's bullets.
    public int WeaponAmmo
    {
        get
        {
            Inventory inventory = GetComponentInParent<Inventory>();
            return inventory ? inventory.BulletsCount(weaponID) : _weaponAmmo;
        }
        set
        {
            Inventory inventory = GetComponentInParent<Inventory>();
            if (!inventory)
            {
                _weaponAmmo = value;
            }
            else if (value > inventory.BulletsCount(weaponID))
            {
                inventory.AddBullets(weaponID, value - inventory.BulletsCount(weaponID));
            }
            else
            {
                inventory.RemoveBullets(weaponID, inventory.BulletsCount(weaponID) - value);
            }
        }
    }

    protected virtual bool UsesAmmo
    {
        get { return false; }
    }

    public void Aim(Vector3 point)
    {
        _aimPoint = point;
        _aimed = true;
    }

    protected Vector3 AimDirection(Vector3 from)
    {
        Vector3 dir = _aimed ? _aimPoint - from : transform.root.forward;
        return dir.sqrMagnitude > 0.0001f ? dir.normalized : transform.root.forward;
    }

    public virtual void ManualUpdate(float dt)
    {
        if (_attackDelay >= 0f)
        {
            _attackDelay -= dt;
            if (_attackDelay < 0f)
            {
                TryAttack();
            }
        }
        else if (_attacking)
        {
            TryAttack();
        }
    }

    /// <summary>
    /// One strike or shot after delay seconds (at once for 0); an automatic weapon keeps firing
    /// while stepped until StopAttack.
    /// </summary>
    public virtual void SingleAttack(float delay)
    {
        _attacking = true;
        if (delay > 0f)
        {
            _attackDelay = delay;
            return;
        }
        TryAttack();
    }

    public virtual void StopAttack()
    {
        _attacking = false;
        _attackDelay = -1f;
    }

    /// <summary>
    /// True when a strike or shot went off; an empty gun does not fire.
    /// </summary>
    protected bool TryAttack()
    {
        if (Time.time < _nextAttackTime)
        {
            return false;
        }
        _nextAttackTime = Time.time + attackInterval;
        if (!(this is Automatic))
        {
            _attacking = false;
        }
        if (UsesAmmo)
        {
            if (WeaponAmmo <= 0)
            {
                Debug.Log(transform.root.name + ": " + weaponID + " is out of ammo");
                _attacking = false;
                return false;
            }
            WeaponAmmo = WeaponAmmo - 1;
        }
        Attack();
        return true;
    }

    protected virtual void Attack()
    {
        HitInReach(transform.root, range, damage);
    }

    /// <summary>
    /// Damages the nearest destroyable object in reach in front of the attacker, crediting the
    /// attacker.
    /// </summary>
    public static DestroyableObject HitInReach(Transform attacker, float reach, float damage)
    {
        DestroyableObject nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Collider c in Physics.OverlapSphere(attacker.position + Vector3.up, reach, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            DestroyableObject target = c.GetComponentInParent<DestroyableObject>();
            if (!target || target.transform.root == attacker || target.CurrentHealth <= 0f)
            {
                continue;
            }
            Vector3 toTarget = target.transform.position - attacker.position;
            toTarget.y = 0f;
            if (toTarget.sqrMagnitude > 0.0001f && Vector3.Dot(toTarget.normalized, attacker.forward) < 0.3f)
            {
                continue;
            }
            if (toTarget.magnitude < nearestDistance)
            {
                nearestDistance = toTarget.magnitude;
                nearest = target;
            }
        }
        if (nearest)
        {
            nearest.TakeDamage(damage, attacker.gameObject);
        }
        return nearest;
    }
}
