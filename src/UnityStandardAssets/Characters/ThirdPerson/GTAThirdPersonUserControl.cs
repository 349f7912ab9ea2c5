/*
 * Reads button presses in Update and axes in FixedUpdate and routes them to
 * GTAThirdPersonCharacter. m_Jump carries a Jump press from Update to the next FixedUpdate, where
 * it is either used or discarded. While seated, the character is bypassed and the axes go straight
 * to the vehicle. While a pick-up is under way, movement is left to CharPickingUpObject. Car and
 * prop searches use the static nearest-within-radius lookups of StayCar, RCC_CarControllerV3 and
 * PickableObject.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The player's input: Horizontal/Vertical move the character relative to the camera (run from
    /// 0.75 of full tilt), Jump jumps, Submit gets into a car nearby or out of the current one,
    /// PickUpObject lifts a prop nearby or throws the one held, Fire1 strikes (an automatic fires
    /// until it is released), NextWeapon takes the next weapon of the Inventory (after the last,
    /// none). While seated the axes drive the car: Vertical forward is throttle, back is brake.
    /// </summary>
    [RequireComponent(typeof(GTAThirdPersonCharacter))]
    public class GTAThirdPersonUserControl : MonoBehaviour
    {
        [SerializeField]
        private float _carSearchRadius = 3.5f;
        [SerializeField]
        private float _pickUpSearchRadius = 3.5f;

        private GTAThirdPersonCharacter m_Character;
        private bool m_Jump;

        void Start()
        {
            m_Character = GetComponent<GTAThirdPersonCharacter>();
        }

        void Update()
        {
            // The press is latched rather than read in FixedUpdate, because a one-frame press can
            // fall between physics steps.
            if (CrossPlatformInputManager.GetButtonDown("Jump"))
                m_Jump = true;
            if (CrossPlatformInputManager.GetButtonDown("Submit"))
                EnterOrLeaveCar();
            if (CrossPlatformInputManager.GetButtonDown("PickUpObject"))
                PickUpOrThrow();
            // While seated, only Submit and PickUpObject are handled; fighting and weapon changes
            // are skipped.
            if (m_Character.SitInCarController != null)
                return;
            if (CrossPlatformInputManager.GetButtonDown("Fire1"))
                m_Character.Attake(1);
            if (CrossPlatformInputManager.GetButtonUp("Fire1"))
                m_Character.StopAttake();
            if (CrossPlatformInputManager.GetButtonDown("NextWeapon"))
                NextWeapon();
        }

        void FixedUpdate()
        {
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");

            CharSitInCarController sit = m_Character.SitInCarController;
            if (sit != null)
            {
                if (sit.Vehicle != null)
                {
                    sit.Vehicle.HorizontalAxis = h;
                    // Vertical is split in two: for example, v = -0.6 gives throttle 0 and brake
                    // 0.6.
                    sit.Vehicle.VerticalAxis = Mathf.Max(0f, v);
                    sit.Vehicle.BrakeAxis = Mathf.Max(0f, -v);
                }
                // The latch is cleared so a press made while seated cannot jump after leaving the
                // car.
                m_Jump = false;
                return;
            }

            // CharPickingUpObject walks the character while it goes to the prop, lifts or throws.
            CharPickingUpObject picking = m_Character.PickUpObjectController;
            // Walking control returns only in the holding state, so a held prop can be carried
            // around.
            if (picking != null && picking.PickingUpState != CharPickingUpObject.PickingState.holding)
            {
                m_Jump = false;
                return;
            }

            Vector3 move;
            Camera cam = Camera.main;
            if (cam != null)
            {
                // Flattening the camera's forward keeps a downward tilt from shortening the move;
                // Move then drops any height and caps the length at 1.
                Vector3 camForward = Vector3.Scale(cam.transform.forward, new Vector3(1, 0, 1)).normalized;
                move = v * camForward + h * cam.transform.right;
            }
            else
                move = v * Vector3.forward + h * Vector3.right;
            m_Character.Move(move, false, m_Jump);
            m_Jump = false;
        }

        private void EnterOrLeaveCar()
        {
            if (m_Character.SitInCarController != null)
            {
                m_Character.SitInCar(null, false);
                return;
            }
            // No car can be entered while a pick-up component exists, whether the character is
            // carrying or still lifting.
            if (m_Character.PickUpObjectController != null)
                return;
            // Parked StayCars come first; otherwise the nearest driveable car is taken, unless it
            // belongs to a CarRacing.
            Transform car = StayCar.CompareDistanceToCar(transform.position, _carSearchRadius);
            if (car == null)
            {
                car = RCC_CarControllerV3.CompareDistanceToCar(transform.position, _carSearchRadius);
                if (car != null && car.GetComponentInParent<Quest.Racing.CarRacing>())
                    car = null;
            }
            if (car == null)
            {
                Debug.Log("No car to get into nearby");
                return;
            }
            // The car's root is passed, since SitInCar searches its children for the seats.
            m_Character.SitInCar(car.root, false);
        }

        private void NextWeapon()
        {
            Inventory inventory = GetComponent<Inventory>();
            Weapon.WeaponID current = m_Character.currentWeapon.weaponID;
            Weapon.WeaponID next = Weapon.WeaponID.noWeapon;
            // Takes the first owned ID above the current one in enum order, and noWeapon past the
            // last; for example, holding knife with shotgun and pistol owned gives shotgun (12).
            foreach (Weapon.WeaponID id in System.Enum.GetValues(typeof(Weapon.WeaponID)))
            {
                if (id > current && inventory != null && inventory.HasWeapon(id))
                {
                    next = id;
                    break;
                }
            }
            m_Character.TakeWeapon(next);
        }

        private void PickUpOrThrow()
        {
            CharPickingUpObject picking = m_Character.PickUpObjectController;
            if (picking != null)
            {
                picking.ThrowObject();
                return;
            }
            if (!m_Character.CanPickUpObjects || m_Character.SitInCarController != null)
                return;
            Transform found = PickableObject.CompareDistanceToPickableObjects(transform.position, _pickUpSearchRadius);
            if (found == null)
            {
                Debug.Log("Nothing to pick up nearby");
                return;
            }
            // A new component is added for each pick-up, and its presence is what the other checks
            // treat as busy with a prop.
            picking = gameObject.AddComponent<CharPickingUpObject>();
            picking.CurrentObject = found.GetComponent<PickableObject>();
        }
    }
}
