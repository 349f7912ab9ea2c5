using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Added to a character that gets into a car: walks it to the driver's door, seats it and makes it
/// the car's HumanDriver; GetOut reverses that and removes the controller. Vehicle stays null until
/// the character is seated.
/// </summary>
public class CharSitInCarController : MonoBehaviour
{
    [SerializeField]
    private float _doorTime = 0.3f;
    [SerializeField]
    private float _walkTimeout = 5f;

    private GTAVehicleAdapter _vehicle;
    private CarSeatsSystem _currentCar;
    private Transform _car;
    private GTAThirdPersonCharacter _character;

    public GTAVehicleAdapter Vehicle
    {
        get { return _vehicle; }
    }

    public CarSeatsSystem CurrentCar
    {
        get { return _currentCar; }
    }

    public void GetIn(Transform car, bool instantly)
    {
        _car = car;
        _currentCar = car.GetComponentInChildren<CarSeatsSystem>();
        _character = GetComponent<GTAThirdPersonCharacter>();
        StartCoroutine(Entering(instantly));
    }

    private IEnumerator Entering(bool instantly)
    {
        // The car's fallback points appear in its Start.
        while (_currentCar.DriverEnterPoint == null || _currentCar.DriverSeatPlace == null)
            yield return null;

        if (!instantly)
        {
            float time = 0f;
            Vector3 toDoor = Flat(_currentCar.DriverEnterPoint.position - transform.position);
            while (toDoor.magnitude > 0.3f && time < _walkTimeout)
            {
                _character.Move(toDoor.normalized * Mathf.Min(0.95f, 0.5f + toDoor.magnitude), false, false);
                yield return new WaitForFixedUpdate();
                time += Time.fixedDeltaTime;
                toDoor = Flat(_currentCar.DriverEnterPoint.position - transform.position);
            }
            _character.Move(Vector3.zero, false, false);
        }

        // Someone else took the seat meanwhile.
        if (_car == null || _currentCar.HumanDriver != null)
        {
            Destroy(this);
            yield break;
        }

        if (!instantly && _currentCar.DriverDoor != null)
        {
            _currentCar.DriverDoor.IsOpened = true;
            yield return new WaitForSeconds(_doorTime);
        }

        SetSeated(true);
        transform.SetParent(_currentCar.DriverSeatPlace);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        _currentCar.HumanDriver = transform;
        _vehicle = _car.GetComponent<GTAVehicleAdapter>();
        if (TrafficEventMaster.Instance != null && TrafficEventMaster.Instance.OnGetInTheCar != null)
            TrafficEventMaster.Instance.OnGetInTheCar(GetComponent<CharLife>(), _car.GetComponent<CarLife>());

        if (_currentCar.DriverDoor != null)
            _currentCar.DriverDoor.IsOpened = false;
    }

    /// <summary>
    /// Leaves the seat at the driver's enter point (or stops entering) and removes this controller.
    /// </summary>
    public void GetOut()
    {
        StopAllCoroutines();
        if (_vehicle != null)
        {
            transform.SetParent(null);
            transform.position = _currentCar.DriverEnterPoint.position;
            transform.rotation = Quaternion.Euler(0f, _car.eulerAngles.y, 0f);
            SetSeated(false);
            _currentCar.HumanDriver = null;
            if (TrafficEventMaster.Instance != null && TrafficEventMaster.Instance.OnGetOutTheCar != null)
                TrafficEventMaster.Instance.OnGetOutTheCar(GetComponent<CharLife>(), _car.GetComponent<CarLife>());
        }
        if (_currentCar != null && _currentCar.DriverDoor != null)
            _currentCar.DriverDoor.IsOpened = false;
        _vehicle = null;
        Destroy(this);
    }

    // While seated the character has no physics of its own and is hidden when the car says so.
    private void SetSeated(bool seated)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.isKinematic = seated;
        }
        foreach (Collider col in GetComponents<Collider>())
            col.enabled = !seated;
        if (!_currentCar.IsCharVisible)
            foreach (Renderer rend in GetComponentsInChildren<Renderer>(true))
                rend.enabled = !seated;
    }

    private static Vector3 Flat(Vector3 v)
    {
        v.y = 0f;
        return v;
    }
}
