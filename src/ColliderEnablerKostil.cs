/*
 * Turns the Collider found at Start back on in every Update.
 */
using UnityEngine;

public class ColliderEnablerKostil : MonoBehaviour
{
    private Collider _collider;

    void Start()
    {
        _collider = GetComponent<Collider>();
    }

    void Update()
    {
        _collider.enabled = true;
    }

}
