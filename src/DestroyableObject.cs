using UnityEngine;
using System;

/// <summary>
/// Base for anything with health; health stays in the range 0 to MaxHealth after each restore, and
/// reaching 0 in TakeDamage destroys it.
/// </summary>
public class DestroyableObject : MonoBehaviour
{
	public event Action<float, float> OnHealthChanged;
	
	public float currentHealth = 100f;
	[SerializeField]
	private float maxHealth = 100f;
	public float CurrentHealth
	{
		get
		{
			return currentHealth;
		}
	}
	public float MaxHealth
	{
		get
		{
			return maxHealth;
		}
		set
		{
			maxHealth = value;
		}
	}
	public bool destroyGOAfterDeath = true;	//destroy game object after die
	public float destroyTime = 3f;		//delay to destoying game object after die
	[SerializeField]
	protected float _damageMultiplier = 1f;

	protected virtual void Start()
	{
		RestoreHealth();
	}
	
	protected virtual void OnDestroy()
	{
	}
	
	/// <summary>
	/// Restore health
	/// </summary>
	public virtual void RestoreHealth()
	{
		// Reset to full, then clamp so a negative maxHealth still gives 0 rather than a negative
		// health.
		currentHealth = maxHealth;
		currentHealth = Mathf.Clamp(currentHealth, 0, MaxHealth);
		if(OnHealthChanged != null)
		{
			OnHealthChanged(currentHealth, maxHealth);
		}
	}
	
	/// <summary>
	/// Restore health
	/// </summary>
	public virtual void RestoreHealth(float count)
	{
		// A negative count works as damage here, but never triggers death since it skips
		// TakeDamage.
		currentHealth += count;
		currentHealth = Mathf.Clamp(currentHealth, 0, MaxHealth);
		if(OnHealthChanged != null)
		{
			OnHealthChanged(currentHealth, maxHealth);
		}
	}
	
	/// <summary>
	/// Restore health by percentage
	/// </summary>
	public virtual void RestoreHealthPercentage(float p)
	{
		// RestoreHealth raises OnHealthChanged; p is a fraction, 0.5 on 100 max adds 50.
		RestoreHealth(maxHealth * p);
	}
	
	/// <summary>
	/// Take damage
	/// </summary>
	/// <param name="damage">Damage amount</param>
	public virtual void TakeDamage(float damage)
	{
		// Damage is scaled, so a multiplier of 2 turns 30 damage into 60; health is not clamped
		// above zero until death.
		currentHealth -= damage * _damageMultiplier;
		if(currentHealth <= 0f)
		{
			// Removing the marker stops other code from picking a dead object as a target.
			if(GetComponentInChildren<TargetableObject>())	//disable targeting (if present) becouse this is dead object
			{
				Destroy(GetComponentInChildren<TargetableObject>());
			}
			currentHealth = 0f;
			DestroyObject();
		}
		if(OnHealthChanged != null)
		{
			OnHealthChanged(currentHealth, maxHealth);
		}
	}
	
	public virtual void TakeDamage(float damage, GameObject damageSource)
	{
		TakeDamage(damage);
	}
	
	/// <summary>
	/// call this method for destroying object after death
	/// </summary>
	public virtual void DestroyObject()
	{
		if(destroyGOAfterDeath)
		{
			// Random extra up to one second spreads out removals, so 3 becomes 3 to 4 seconds; a
			// zero delay stays exactly zero.
			Destroy(gameObject, destroyTime + ((destroyTime != 0) ? UnityEngine.Random.value : 0));
		}
	}
}
