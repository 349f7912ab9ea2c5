/*
 * Adds a PickableObject, with the inspector offset, to this object when OnJointBreak reports a
 * broken joint. Awake caches the first child FixedJoint and that joint object's transform and
 * collider.
 */
using UnityEngine;



public class PivotKostilPickableObject : MonoBehaviour
{
    #region INSPECTOR
    [SerializeField] private Vector3 _offset = Vector3.zero; 
    #endregion
    #region FIELDS
    private Transform _pickableObject;
    private FixedJoint _joint;
    private Collider _collider;
    private bool _isPivotInCenter; 
    #endregion

    void Awake()
    {
        _joint = GetComponentInChildren<FixedJoint>();
        _pickableObject = _joint.gameObject.transform;
        _collider = _pickableObject.GetComponent<Collider>();
        
    }

    private void OnJointBreak(float breakForce)
    {
        PickableObject obj = gameObject.AddComponent<PickableObject>();
        obj.Offset = _offset;
    }
}
