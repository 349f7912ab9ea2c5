/*
 * Lets an object absorb fire damage. Damage first goes to a fire resistance, which Start and
 * RenewFireResistance fill to maxFireResistance. Only once that resistance is at or below zero
 * does damage reach health, and the object is destroyed when health drops below zero.
 */
using UnityEngine;

public class FlameObject : MonoBehaviour, IFire {
    [SerializeField]
    float health; 

    public float MaxFireResistance { get { return maxFireResistance; } }
    [SerializeField]
    float maxFireResistance;
    float fireResistance = 0.0f;

    public float FireResistance
    {
        get { return fireResistance; }
        set { fireResistance = value; }
    }

    void Start()
    {
        RenewFireResistance();
    }

    public void DealFireDamage(float damage)
    {
        // The whole hit goes to resistance even if it overshoots: with resistance 10, a hit of 15
        // leaves it at -5 and health untouched, and the next hit reaches health.
        if (fireResistance > 0)
        {
            fireResistance -= damage;
        }
        else
        {
            health -= damage;
            // Runs on every hit that reaches health, not only the destroying one, and needs a
            // BaseQuest on this object or a parent.
            GetComponentInParent<BaseQuest>().Completed(true);

            if (health < 0)
                Destroy(gameObject);
        }
    }
    public void RenewFireResistance()
    {
        fireResistance = maxFireResistance;
    }
}
