/*
 * Drives a character through picking up, carrying and throwing a PickableObject. Each FixedUpdate
 * runs Work, a state machine that does nothing while CurrentObject is null. In none it picks a
 * stand point beside the object and walks there; in lifting it waits out _pickUpTime; in throwing
 * it waits before returning to none. GetPicked starts a coroutine that, after a delay, either
 * attaches the object to a carry point, which LateUpdate then follows every frame, or releases and
 * launches the object and removes this component. SwitchPhysicks toggles the object's colliders
 * and rigidbodies between carried and free.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class CharPickingUpObject : MonoBehaviour
{
    #region INSPECTOR
    [SerializeField] private float _pickUpDelay = 2.2f;
    [SerializeField] private float _throwAwayDelay = 0.8f;
    /// <summary>
    /// Length of the lifting phase in seconds, and the start value of both countdowns. After
    /// attaching, the Animator trigger waits _pickUpTime minus the attach delay: 3.3 - 2.2 = 1.1 s
    /// with the defaults.
    /// </summary>
    [SerializeField] private float _pickUpTime = 3.3f;

    #endregion
    #region PROPERTIES

    public PickableObject CurrentObject
    {
        get { return _currentObject; }
        set { _currentObject = value; }
    }

    public GameObject PickedObject
    {
        get { return _pickedObject; }
        set { _pickedObject = value; }
    }

    public PickingState PickingUpState
    {get { return _pickingState; }}

    public float PickUpDelay
    {get { return _pickUpDelay; }}

    #endregion
    #region FIELDS

    private PickableObject _currentObject;
    private GameObject _pickedObject;

    private Transform _pointToMove;

    private GTAThirdPersonCharacter _thisCharacter;

    private Transform _parent;
    private Transform _lastParent;

    public enum PickingState : int
        { none, lifting, holding, throwing}
    private PickingState _pickingState = PickingState.none;

    /// <summary>
    /// Countdowns seeded in Start. Lifting drains _lerpPickingUp by fixedDeltaTime per step, and
    /// throwing drains _lerpThrowing twice as fast, so a 3.3 s throwing wait lasts about 1.65 s.
    /// </summary>
    private float _lerpThrowing;
    private float _lerpPickingUp;

    private Vector3 _initialRotation;
    private Vector3 _initialOffset = Vector3.zero;
    /// <summary>
    /// Blend weight for LateUpdate: at 1 the object sits at _initialOffset from the carry point,
    /// and at 0 at its own Offset. PickAfterDelay seeds it with the attach distance.
    /// </summary>
    private float lerp = 1f;
    #endregion

    void Start()
    {
        _thisCharacter = GetComponent<GTAThirdPersonCharacter>();
        _lerpThrowing = _pickUpTime;
        _lerpPickingUp = _pickUpTime;
    }

    void FixedUpdate()
    {
        Work();
    }

    /// <summary>
    /// Called each step in the none state. It walks toward the stand point, then moves along the
    /// point's facing until aligned, then snaps onto the point and switches to lifting.
    /// </summary>
    private void MoveCharToPoint(Transform point)
    {
        Vector3 directionToPoint = point.position - transform.position;
        float distanceToPoint = directionToPoint.sqrMagnitude;

        Vector3 movePosition = Vector3.zero;
        // A sqrMagnitude of 0.3 is a distance of about 0.55 units; beyond that the character walks
        // straight at the point.
        if (distanceToPoint > 0.3f)
        {
            movePosition = directionToPoint.normalized;
        }
        else
        {
            movePosition = point.forward;
            // A local z of the point's forward above 0.8 means the character faces within about 37
            // degrees of it.
            if (transform.InverseTransformVector(point.forward).z > 0.8f)
            {
                movePosition = Vector3.zero;
                _pickingState = PickingState.lifting;
                Vector3 forward = point.forward;
                forward.y = 0;
                forward.Normalize();
                if (forward.y == 0)
                {
                    transform.forward = forward;
                }
                // The character is placed exactly on the stand point before the object's transform
                // is handed to the character's PickUpObject.
                transform.position = point.position;
                _thisCharacter.PickUpObject(CurrentObject.transform);
            }
        }
        // Zero movement is passed once aligned, so the character stops on the step it starts
        // lifting.
        _thisCharacter.Move(movePosition, false, false);
    }

    /// <summary>
    /// Ignored unless the object is fully held. The release itself happens after _throwAwayDelay,
    /// through GetPicked(null).
    /// </summary>
    public void ThrowObject()
    {
        if (PickingUpState != PickingState.holding)
        {
            return;
        }
        GetPicked(null);
        _pickingState = PickingState.throwing;
    }

    void Work()
    {
        if (CurrentObject != null)
        {
            switch (_pickingState)
            {
                case PickingState.none:
                    {
                        if (_pointToMove == null)
                        {
                            _pointToMove = FindPointToMove(CurrentObject);
                        }
                        else
                        {
                            MoveCharToPoint(_pointToMove);
                        }
                        break;
                    }

                case PickingState.lifting:
                    {
                        if (_lerpPickingUp > 0)
                        {
                            _lerpPickingUp -= Time.fixedDeltaTime;
                        }
                        else
                        {
                            // PickedObject is set only when the lift countdown ends, together with
                            // the holding state.
                            _pickingState = PickingState.holding;
                            PickedObject = CurrentObject.gameObject;
                        }
                        // During the lift the character is carried along by the object's rigidbody
                        // velocity for each fixed step.
                        transform.position += CurrentObject.gameObject.GetComponent<Rigidbody>().velocity * Time.fixedDeltaTime;

                        break;
                    }

                case PickingState.throwing:
                    {
                        if (_lerpThrowing > 0)
                        {
                            // Counts down at double rate; once it reaches zero the state returns
                            // to none.
                            _lerpThrowing -= (Time.fixedDeltaTime*2f);
                        }
                        else
                        {
                            _pickingState = PickingState.none;
                        }
                        break;
                    }
            }
        }
    }

    #region PICK UP LOGIC
    /// <summary>
    /// Chooses where the character stands. There are two candidates 1.7 units either side of the
    /// largest collider's centre, along the object's horizontal right axis, and the one nearer the
    /// character wins. The point is set at the pivot's height and faces the pivot or the main
    /// collider's centre. It moves and returns the object's own PositionToPickUp transform.
    /// </summary>
    private Transform FindPointToMove(PickableObject obj)
    {
        Transform positionToPickUp = obj.PositionToPickUp;
        Collider[] objColliders = obj.gameObject.GetComponentsInChildren<Collider> ();
        Collider biggestCCollider = FindBiggetsCollider (objColliders);
        // Unit vector of the object's yaw in the XZ plane; a yaw of 90 degrees gives (1, 0, 0).
        // Crossing Vector3.up with it gives the object's right axis.
        Vector3 direction = new Vector3 (Mathf.Sin (obj.transform.eulerAngles.y * Mathf.PI / 180), 0, Mathf.Cos (obj.transform.eulerAngles.y * Mathf.PI / 180));
        Vector3 leftPoint = biggestCCollider.bounds.center + 1.7f * Vector3.Cross (Vector3.up, direction);
        Vector3 rightPoint = biggestCCollider.bounds.center - 1.7f * Vector3.Cross (Vector3.up, direction);
        if ((transform.position - leftPoint).magnitude < (transform.position - rightPoint).magnitude) {
            positionToPickUp.position = new Vector3 (leftPoint.x, obj.transform.position.y, leftPoint.z);
        } else {
            positionToPickUp.position = new Vector3 (rightPoint.x, obj.transform.position.y, rightPoint.z);
        }
        if (obj.IsPivotInCenter)
        {
            positionToPickUp.forward = (obj.gameObject.transform.position - obj.PositionToPickUp.position).normalized;
        }
        else
        {
            positionToPickUp.forward = (obj.MainCollider.bounds.center - obj.PositionToPickUp.position).normalized;
        }
        return positionToPickUp;
    }

    private Collider FindBiggetsCollider(Collider[] colliders)
    {
        if (colliders[0] == null)
        {
            return null;
        }
        Collider result = colliders[0]; 
        // The product of half-extents is an eighth of the bounds volume, which does not change
        // which collider comes out largest.
        float max = result.bounds.extents.x*result.bounds.extents.y * result.bounds.extents.z;
        foreach (var col in colliders)
        {
            float volume = col.bounds.extents.x * col.bounds.extents.y *
                col.bounds.extents.z;
            if (volume>max)
            {
                result = col;
                max = volume;
            }
        }
        return result;
    }

    /// <summary>
    /// Given a carry point, the object is attached after _pickUpDelay; given null, it is released
    /// and thrown after _throwAwayDelay.
    /// </summary>
    public void GetPicked(Transform parent)
    {
        if (parent != null)
        { StartCoroutine(PickAfterDelay(parent, _pickUpDelay)); }
        else
        {StartCoroutine(PickAfterDelay(parent, _throwAwayDelay));}
    }

    /// <summary>
    /// Releases the object without a throw: it restores physics and removes this component at once,
    /// with no delay.
    /// </summary>
    public void GetDropped()
    {
        _lastParent = _parent;
        _parent = null;
        SwitchPhysicks (true);
        Destroy (this);
    }

    /// <summary>
    /// Runs after animation each frame, so the carried object follows the carry point's final pose.
    /// </summary>
    void LateUpdate()
    {
        if (_parent)
        {
            if (CurrentObject.IsPivotInCenter)
            {
                CurrentObject.transform.position = _parent.transform.position + _initialOffset * lerp + CurrentObject.Offset * (1-lerp);
            }
            else
            {
                // Off-centre pivots also get a shift by the pivot-to-collider-centre difference
                // so the collider, not the pivot, follows the carry point.
                CurrentObject.transform.position = _parent.transform.position + _initialOffset * lerp + CurrentObject.Offset * (1 - lerp) + (CurrentObject.transform.position - CurrentObject.MainCollider.bounds.center);
            }
            // Only yaw is applied: the object keeps the yaw offset to the character root captured
            // at attach time and stays upright.
            Vector3 newRotation= new Vector3(0,_initialRotation.y+_parent.root.eulerAngles.y,0);
            CurrentObject.transform.rotation = Quaternion.Euler(newRotation);
            // lerp falls by 2 x fixedDeltaTime per frame and stops at 0. With lerp at 0.5, the
            // object sits halfway between _initialOffset and Offset.
            lerp -= 2f * Time.fixedDeltaTime;
            if (lerp < 0)
            {
                lerp = 0;
            }
        } 
    }

    private IEnumerator PickAfterDelay(Transform parent, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (parent != null)
        {
            SwitchPhysicks(false);
            // These values are captured before _parent is set, so LateUpdate's first frame starts
            // from half the object's current offset and its current yaw relative to the character
            // root.
            _initialRotation = CurrentObject.transform.eulerAngles - parent.root.eulerAngles;
            _initialOffset = (CurrentObject.transform.position - parent.position)/2f;
            lerp = (parent.position - CurrentObject.transform.position).magnitude;

            _parent = parent;
            // Waits out the rest of _pickUpTime after the delay, then sends the trigger to the
            // character's Animator.
            yield return new WaitForSeconds(_pickUpTime - delay);
            _thisCharacter.GetComponent<Animator>().SetTrigger("PickedUpObject");
        }
        else
        {
            _lastParent = _parent;
            _parent = null;
            // Lifts the object clear of the carrier before physics returns: half a unit along the
            // root's forward and 1.25 units along its up axis.
            CurrentObject.transform.position += (_lastParent.root.forward + _lastParent.root.up*2.5f) * 0.5f;
            SwitchPhysicks(true);
            // VelocityChange ignores mass. The object gets 21 along the character's forward and 7
            // up, plus the velocity of the carrier root's rigidbody, which must exist.
            CurrentObject.gameObject.GetComponent<Rigidbody>().AddForce(((_thisCharacter.transform.forward*3 + _thisCharacter.transform.up) * 7f + _lastParent.root.GetComponent<Rigidbody>().velocity), ForceMode.VelocityChange);
            Destroy (this);
        }
    }

    /// <summary>
    /// switchOn false makes every collider in the hierarchy a trigger and every rigidbody
    /// kinematic, so contacts and forces do not move the object while it is carried. switchOn true
    /// restores normal physics.
    /// </summary>
    private void SwitchPhysicks(bool switchOn)
    {
        Collider[] colliderArr = CurrentObject.gameObject.GetComponentsInChildren<Collider>();
        foreach (var collider in colliderArr)
        {
            collider.isTrigger = !switchOn;
        }

        Rigidbody[] rigidbodyArr = CurrentObject.gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (var rigidbody in rigidbodyArr)
        {
            rigidbody.isKinematic = !switchOn;
        }
    }
    #endregion
}
