/*
 * On Start it gathers the colliders within radius, ignoring triggers, and maps each one to the
 * DestroyableObject in its parents. The hit list keeps a target with several colliders from being
 * damaged more than once. Each target takes the damage with Source as its source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Damages everything destroyable within radius once, on spawn, crediting Source.
/// </summary>
public class ExplosionDamage : MonoBehaviour
{
    public float radius = 4f;
    public float damage = 100f;

    public GameObject Source { get; set; }

    void Start()
    {
        List<DestroyableObject> hit = new List<DestroyableObject>();
        foreach (Collider c in Physics.OverlapSphere(transform.position, radius, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            DestroyableObject target = c.GetComponentInParent<DestroyableObject>();
            if (target && !hit.Contains(target))
            {
                hit.Add(target);
                target.TakeDamage(damage, Source);
            }
        }
    }
}
