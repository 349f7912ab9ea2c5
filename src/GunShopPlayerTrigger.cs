/*
 * Raises a static event with true when a "Player"-tagged collider enters this trigger and false
 * when it leaves.
 */
using UnityEngine;
using UnityEngine.Events;

public class GunShopPlayerTrigger : MonoBehaviour
{
    /// <summary>
    /// Static, so every subscriber hears every gun shop trigger in the scene; raising it with no
    /// subscribers is skipped by the null checks.
    /// </summary>
    public static System.Action<bool> OnPlayerInTrigger;
    

    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == "Player")
        {
            if(OnPlayerInTrigger != null)
                OnPlayerInTrigger(true);
        }
    }
    void OnTriggerExit(Collider c)
    {
        if (c.transform.tag == "Player")
        {
            if (OnPlayerInTrigger != null)
                OnPlayerInTrigger(false);
        }
    }
}
