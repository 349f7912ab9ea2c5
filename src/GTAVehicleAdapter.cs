using UnityEngine;

/// <summary>
/// On the car root: takes steering (-1..1, + right), throttle (0..1) and brake (0..1) from its
/// driver and drives the car's Rigidbody each physics step. Braking while stopped backs the car up.
/// A body held by a joint that the car runs into takes the car's speed, which may break the joint.
/// </summary>
public class GTAVehicleAdapter : MonoBehaviour
{
    [SerializeField]
    private float _acceleration = 8f;
    [SerializeField]
    private float _brakeDeceleration = 16f;
    [SerializeField]
    private float _maxSpeed = 25f;
    [SerializeField]
    private float _maxReverseSpeed = 5f;
    [SerializeField]
    private float _steerAngle = 60f;

    private float _horizontal;
    private float _vertical;
    private float _brake;
    private float _speed;
    private Rigidbody _rigidbody;

    public float HorizontalAxis
    {
        get { return _horizontal; }
        set { _horizontal = Mathf.Clamp(value, -1f, 1f); }
    }

    public float VerticalAxis
    {
        get { return _vertical; }
        set { _vertical = Mathf.Clamp01(value); }
    }

    public float BrakeAxis
    {
        get { return _brake; }
        set { _brake = Mathf.Clamp01(value); }
    }

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // A race AI drives its car by itself.
        RCC_AICarController ai = GetComponent<RCC_AICarController>();
        if (_rigidbody == null || (ai != null && ai.enabled))
            return;

        float dt = Time.fixedDeltaTime;
        _speed = Vector3.Dot(_rigidbody.velocity, transform.forward);
        if (_brake > 0f && _speed > 0.1f)
            _speed = Mathf.Max(0f, _speed - _brakeDeceleration * _brake * dt);
        else if (_brake > 0f)
            _speed = Mathf.Max(-_maxReverseSpeed, _speed - _acceleration * _brake * dt);
        else if (_vertical > 0f)
            _speed = Mathf.Min(_maxSpeed, _speed + _acceleration * _vertical * dt);
        else
            _speed = Mathf.MoveTowards(_speed, 0f, 2f * dt);

        // Turning needs the car to roll; at full lock it turns on a circle of about 5 units at any speed.
        transform.Rotate(0f, _horizontal * _steerAngle * (_speed / 5f) * dt, 0f, Space.World);
        _rigidbody.velocity = transform.forward * _speed;

        if (Mathf.Abs(_speed) > 1f)
            KnockJointedBodies();
    }

    private void KnockJointedBodies()
    {
        foreach (Collider car in GetComponentsInChildren<Collider>())
        {
            Bounds bounds = car.bounds;
            foreach (Collider other in Physics.OverlapSphere(bounds.center, bounds.extents.magnitude))
            {
                Rigidbody body = other.attachedRigidbody;
                if (body == null || body == _rigidbody || body.GetComponent<Joint>() == null || !bounds.Intersects(other.bounds))
                    continue;
                body.AddForce(_rigidbody.velocity * body.mass, ForceMode.Impulse);
            }
        }
    }
}
