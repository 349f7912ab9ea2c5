/*
 * Keeps a static list of live characters: enabling adds a character once after purging destroyed
 * entries, and disabling, destroying or dying removes it. Damage without a source applies the base
 * damage; when health reaches zero it sets _isDead, reports OnNPCDied and, for the Player tag,
 * calls GameMenu.OnEnd(false). Later damage is ignored until RestoreHealth clears the flag. The
 * overload with a source reports OnNPCDamaged first and then goes through the plain one, so the
 * death report comes after the damage report. The player subscribes RestoreHealth to
 * OnReplaySuccess in Start and unsubscribes in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's health. Damage with a source is reported through NPCEventMaster.OnNPCDamaged,
/// the death once through OnNPCDied. The player's death loses the level (GameMenu.OnEnd), and a
/// replay bought there brings the player back to full health.
/// </summary>
public class CharLife : DestroyableObject
{
    public static List<CharLife> charlifes = new List<CharLife>();

    private bool _isDead;

    void OnEnable()
    {
        charlifes.RemoveAll(c => c == null);
        if (!charlifes.Contains(this))
            charlifes.Add(this);
    }

    void OnDisable()
    {
        charlifes.Remove(this);
    }

    protected override void Start()
    {
        base.Start();
        if (CompareTag("Player") && GameMenu.Instance != null)
            GameMenu.Instance.OnReplaySuccess += RestoreHealth;
    }

    protected override void OnDestroy()
    {
        charlifes.Remove(this);
        if (CompareTag("Player") && GameMenu.Instance != null)
            GameMenu.Instance.OnReplaySuccess -= RestoreHealth;
        base.OnDestroy();
    }

    public override void RestoreHealth()
    {
        _isDead = false;
        base.RestoreHealth();
    }

    public override void TakeDamage(float damage)
    {
        if (_isDead)
            return;
        base.TakeDamage(damage);
        if (currentHealth <= 0f)
        {
            _isDead = true;
            charlifes.Remove(this);
            if (NPCEventMaster.Instance != null && NPCEventMaster.Instance.OnNPCDied != null)
                NPCEventMaster.Instance.OnNPCDied(this);
            if (CompareTag("Player") && GameMenu.Instance != null)
                GameMenu.Instance.OnEnd(false);
        }
    }

    public override void TakeDamage(float damage, GameObject damageSource)
    {
        if (_isDead)
            return;
        if (damageSource != null && NPCEventMaster.Instance != null && NPCEventMaster.Instance.OnNPCDamaged != null)
            NPCEventMaster.Instance.OnNPCDamaged(this, damageSource);
        TakeDamage(damage);
    }

    public void TakeDamage(float damage, GameObject damageSource, float stunTime)
    {
        TakeDamage(damage, damageSource);
    }
}
