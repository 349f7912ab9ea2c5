using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The character of the player and of every NPC. Move takes a world direction whose length is
    /// the speed share (0.5 walks, above 0.75 runs) and turns the character toward it; the body is
    /// moved through its Rigidbody. Running and jumping spend stamina, which refills otherwise.
    /// </summary>
    public partial class GTAThirdPersonCharacter : MonoBehaviour
    {
        public Weapon currentWeapon;
        public CharacterFraction characterFraction;
        public bool canFly;
        public bool canClimbing;
        [SerializeField] private bool _canPickUpObjects = true;

        [SerializeField] private float m_MoveSpeed = 5f;
        [SerializeField] private float m_TurnSpeed = 720f;
        [SerializeField] private float m_JumpPower = 5f;
        public float staminaMaxParam = 100f;
        [SerializeField] private float m_RunStaminaCost = 10f;
        [SerializeField] private float m_JumpStaminaCost = 10f;
        [SerializeField] private float m_StaminaRefill = 5f;
        [SerializeField] private Transform m_PickUpPoint;

        private float _stamina;
        private bool _isStandable = true;
        private bool _ranThisStep;
        private bool _winded;
        private Vector3 _velocity;
        private Rigidbody _rigidbody;
        private Animator _animator;
        private CharSitInCarController _sitInCarController;

        public float staminaParam
        {
            get { return _stamina; }
            set { _stamina = Mathf.Clamp(value, 0f, staminaMaxParam); }
        }

        public bool CanPickUpObjects
        {
            get { return _canPickUpObjects; }
            set { _canPickUpObjects = value; }
        }

        public CharSitInCarController SitInCarController
        {
            get { return _sitInCarController; }
        }

        public CharPickingUpObject PickUpObjectController
        {
            get { return GetComponent<CharPickingUpObject>(); }
        }

        void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            _animator = GetComponent<Animator>();
            _stamina = staminaMaxParam;
            // Unarmed is a weapon too: noWeapon.
            if (currentWeapon == null)
            {
                GameObject hands = new GameObject("noWeapon");
                hands.transform.SetParent(transform, false);
                currentWeapon = hands.AddComponent<Weapon>();
            }
            if (m_PickUpPoint == null)
            {
                m_PickUpPoint = new GameObject("PickUpPoint").transform;
                m_PickUpPoint.SetParent(transform, false);
                m_PickUpPoint.localPosition = new Vector3(0f, 2.2f, 0.3f);
            }
        }

        public bool GetIsStandable()
        {
            return _isStandable;
        }

        public void SetIsStandable(bool value)
        {
            _isStandable = value;
        }

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            if ((_sitInCarController != null && _sitInCarController.Vehicle != null) || _rigidbody == null || _rigidbody.isKinematic)
                return;
            if (!_isStandable)
                move = Vector3.zero;

            move.y = 0f;
            if (move.magnitude > 1f)
                move.Normalize();
            // Without stamina the character can only walk, until a jump's cost has refilled.
            if (_stamina <= 0f)
                _winded = true;
            else if (_stamina >= m_JumpStaminaCost)
                _winded = false;
            if (move.magnitude > 0.75f)
            {
                if (!_winded)
                {
                    staminaParam -= m_RunStaminaCost * Time.deltaTime;
                    _ranThisStep = true;
                }
                else
                    move = move.normalized * 0.5f;
            }

            // Turns toward the move, in place until it faces within about 35 degrees of it.
            float forwardAmount = 0f;
            if (move.sqrMagnitude > 0.0001f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(move), m_TurnSpeed * Time.deltaTime);
                forwardAmount = Mathf.Clamp01((Vector3.Dot(transform.forward, move.normalized) - 0.8f) / 0.2f);
            }
            Vector3 velocity = move * forwardAmount * m_MoveSpeed;

            // The engine stops a body that lands, so a still vertical speed means the feet are down.
            bool onGround = _rigidbody.velocity.y == 0f;
            if (jump && onGround && _stamina >= m_JumpStaminaCost && !crouch)
            {
                staminaParam -= m_JumpStaminaCost;
                _rigidbody.velocity = new Vector3(velocity.x, m_JumpPower, velocity.z);
                if (_animator)
                    _animator.SetTrigger("Jump");
            }
            _velocity = velocity;

            if (_animator)
            {
                _animator.SetFloat("Forward", move.magnitude * forwardAmount);
                _animator.SetBool("Crouch", crouch);
                _animator.SetBool("OnGround", onGround);
            }
        }

        // As with root motion, the frame's last Move drives the body along the ground, whether an
        // AI gave it in FixedUpdate or a quest script in Update; the engine's gravity keeps the rest.
        void LateUpdate()
        {
            if (_rigidbody != null && !_rigidbody.isKinematic && (_sitInCarController == null || _sitInCarController.Vehicle == null))
                _rigidbody.velocity = new Vector3(_velocity.x, _rigidbody.velocity.y, _velocity.z);
        }

        void FixedUpdate()
        {
            if (!_ranThisStep)
                staminaParam += m_StaminaRefill * Time.fixedDeltaTime;
            _ranThisStep = false;
            // The holder steps its weapon, so an automatic keeps firing until StopAttake.
            if (currentWeapon)
                currentWeapon.ManualUpdate(Time.fixedDeltaTime);
        }

        /// <summary>
        /// With a car, walks to its driver's door and takes the seat (repeats do nothing); with
        /// null, leaves the car. instantly skips the walk and the door.
        /// </summary>
        public void SitInCar(Transform car, bool instantly)
        {
            if (car != null)
            {
                if (_sitInCarController != null)
                    return;
                CarSeatsSystem seats = car.GetComponentInChildren<CarSeatsSystem>();
                if (seats == null || seats.HumanDriver != null)
                    return;
                _rigidbody.velocity = _velocity = Vector3.zero;
                _sitInCarController = gameObject.AddComponent<CharSitInCarController>();
                _sitInCarController.GetIn(car, instantly);
            }
            else if (_sitInCarController != null)
            {
                _sitInCarController.GetOut();
                _sitInCarController = null;
            }
        }

        /// <summary>
        /// Starts the lift of obj (called by CharPickingUpObject at the pick point); the object
        /// comes to rest over the head. The player's camera watches the lift.
        /// </summary>
        public void PickUpObject(Transform obj)
        {
            CharPickingUpObject picking = PickUpObjectController;
            if (picking == null)
                return;
            _rigidbody.velocity = _velocity = Vector3.zero;
            if (_animator)
                _animator.SetTrigger("PickUpObject");
            picking.GetPicked(m_PickUpPoint);
            GTAThirdPersonUserControl userControl = GetComponent<GTAThirdPersonUserControl>();
            if (userControl != null && userControl.enabled && RCC_Camera.Instance != null)
            {
                PickingUpObjectCamera pickingCamera = RCC_Camera.Instance.GetComponent<PickingUpObjectCamera>();
                if (pickingCamera != null)
                    pickingCamera.enabled = true;
            }
        }
    }
}
