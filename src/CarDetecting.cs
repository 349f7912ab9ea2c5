/*
 * Decides each frame which of the player's context buttons are active by writing flags on
 * PlayerState.Instance. Being seated in a car wins over everything, then holding an object;
 * otherwise it looks for a pickable object and then a car within 3.5 units. Awake caches the
 * transform before Start caches the character component, and Update relies on both.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class CarDetecting: MonoBehaviour
{
     private Transform m_transform;
     private GTAThirdPersonCharacter _character;

    [SerializeField]
    private bool _canSitInCar = true;

    void Start()
    {
        _character = GetComponent<GTAThirdPersonCharacter>();
    }

    void Awake()
    {
        m_transform = GetComponent<Transform>();
    }

	void Update ()
    {
        // Seated in a car: the car button stays active, presumably to get out, and pickup is
        // turned off.
        if (_character.SitInCarController != null)
        {
            PlayerState.Instance.isCarEnterBtnActive = true;
            PlayerState.Instance.isPickUpObjectBtnActive = false;
            return;
        }

        // While holding an object, only the car button is cleared, so the pickup flag keeps the
        // value it had before.
        if (_character.PickUpObjectController != null)
        {
            PlayerState.Instance.isCarEnterBtnActive = false;
            return;
        }

        FindPickableObject();

        if (_canSitInCar)
        {
            // StayCar cars are accepted at any speed; only RCC cars are checked for motion and
            // racing below.
            Transform findedCar = StayCar.CompareDistanceToCar(m_transform.position, 3.5f);
            if (findedCar) {
                PlayerState.Instance.isCarEnterBtnActive = true;
                return;
            }

            findedCar = RCC_CarControllerV3.CompareDistanceToCar(m_transform.position, 3.5f);
            // An RCC car counts only if its body moves slower than 1 unit per second and it is not
            // part of a CarRacing quest.
            if (findedCar && (findedCar.GetComponentInParent<Rigidbody>().velocity.magnitude < 1 && !findedCar.GetComponentInParent<Quest.Racing.CarRacing>()))
            {
                PlayerState.Instance.isCarEnterBtnActive = true;
                return;
            }
        }
        PlayerState.Instance.isCarEnterBtnActive = false;
    }

    void FindPickableObject()
    {
        if ((_character != null) && (_character.CanPickUpObjects))
        {
            Transform findedObject = PickableObject.CompareDistanceToPickableObjects(m_transform.position, 3.5f);
            if (findedObject)
            {
                // Objects that are still moving faster than 1 unit per second cannot be picked up.
                if (findedObject.GetComponentInParent<Rigidbody>().velocity.magnitude < 1) {
                    PlayerState.Instance.isPickUpObjectBtnActive = true;
                    return;
                }
            }
        }
        PlayerState.Instance.isPickUpObjectBtnActive = false;
    }
}
