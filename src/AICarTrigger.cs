/*
 * Each physics step, checks a sphere of the given radius centred 5 units ahead of this object for
 * colliders on the mask layers, and exposes the result through Detect.
 */
using UnityEngine;

public class AICarTrigger : MonoBehaviour
{
    bool _detect = false;
    public bool Detect {
        get { return _detect; }
        set { _detect = value; }
    }

    public LayerMask mask;

    [SerializeField]
    [Range(0, 100)]
    public float stoppingChance = 0;

    [SerializeField]
    public float radius = 3;

    private void FixedUpdate()
    {
        _detect = Check();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the same sphere that Check tests, so the detection zone can be seen in the editor.
        Gizmos.DrawWireSphere(transform.position + transform.forward*5, radius);
    }

    bool Check()
    {
        // Any collider on the mask layers counts, including one belonging to this object if its
        // layer is in the mask.
        if (Physics.OverlapSphere(transform.position + transform.forward * 5, radius, mask.value).Length > 0)
        {
            return true;
        }
        return false;
    }
}
