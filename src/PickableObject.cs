/*
 * Marks an object as something a character can pick up, and keeps every enabled instance in a
 * static registry. Awake creates a child transform that CharPickingUpObject positions as the stand
 * point for lifting, and it caches the first collider in the hierarchy as MainCollider. OnEnable
 * and OnDisable add and remove the instance, reusing null slots left by destroyed objects.
 * CompareDistanceToPickableObjects scans that registry for the first object within a radius of a
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickableObject : MonoBehaviour
{
    #region INSPECTOR
    /// <summary>
    /// When false, distance checks and facing use a collider's bounds centre instead of the pivot.
    /// </summary>
    [SerializeField] private bool _isPivotInCenter;
    /// <summary>
    /// The offset from the carry point that the object settles to while carried;
    /// CharPickingUpObject's LateUpdate blends toward it.
    /// </summary>
    [SerializeField] private Vector3 _offset = new Vector3(0, -0.1f, 0);
    #endregion

    #region PROPERTIES
    public Vector3 Offset
    {
        get { return _offset; }
        set {_offset = value; }
    }

    public Collider MainCollider
    {
        get{ return _collider; }
    }

    public Transform PositionToPickUp
    {
        get { return _positionToPickUp; }
    }

    public bool IsPivotInCenter
    {
        get { return _isPivotInCenter; }
        set {_isPivotInCenter = value; }
    }
    #endregion

    #region FIELDS
    private Collider _collider;
    private Transform _positionToPickUp;
    /// <summary>
    /// Static, so it is shared by all instances. Destroyed objects can leave null entries, which
    /// OnEnable reuses.
    /// </summary>
    public static List<PickableObject> listOfPickableObjects = new List<PickableObject>();
    #endregion

    void Awake()
    {
        _positionToPickUp = new GameObject("pickUpPosition").transform;
        _positionToPickUp.SetParent(transform);
        _collider = GetComponentInChildren<Collider>();
    }

    void OnDisable()
    {
        if (listOfPickableObjects.Contains(GetComponent<PickableObject>()))
        {
            listOfPickableObjects.Remove(GetComponent<PickableObject>());
        }
    }

    void OnEnable()
    {
        if (!listOfPickableObjects.Contains(GetComponent<PickableObject>()))
        {
            bool theeIsNullObject = false;
            // Fills each null slot found with this instance; the Add below runs only if there were
            // none.
            for (int index = 0; index < listOfPickableObjects.Count; index++)
            {
                if (listOfPickableObjects[index] == null)
                {
                    listOfPickableObjects[index] = GetComponent<PickableObject>();
                    theeIsNullObject = true;
                }
            }
            if (!theeIsNullObject)
            {
                listOfPickableObjects.Add(GetComponent<PickableObject>());
            }  
        }
    }



    #region PICK UP LOGIC

    /// <summary>
    /// Returns the first registered object in list order whose pivot lies strictly within radiuse
    /// of point. For off-centre pivots, the first child collider's bounds centre is used instead.
    /// Returns null if none qualifies. Comparing squared distances avoids a square root: a radiuse
    /// of 2 accepts a sqrMagnitude under 4.
    /// </summary>
    public static Transform CompareDistanceToPickableObjects(Vector3 point, float radiuse)
    {
        int len = listOfPickableObjects.Count;
        for (int index = 0; index < len; index++)
        {
            if (listOfPickableObjects[index] != null)
            {
                if (listOfPickableObjects[index].IsPivotInCenter)
                {
                    Vector3 directionFromPointToObject = point - listOfPickableObjects[index].transform.position;
                    if (directionFromPointToObject.sqrMagnitude < radiuse * radiuse)
                    {
                        return listOfPickableObjects[index].transform;
                    }
                }
                else
                {
                    Vector3 directionFromPointToObject = point - listOfPickableObjects[index].gameObject.GetComponentInChildren<Collider>().bounds.center;
                    if (directionFromPointToObject.sqrMagnitude < radiuse * radiuse)
                    {
                        return listOfPickableObjects[index].transform;
                    }
                }   
            }
        }
        return null;
    }
    #endregion
}
