/*
 * Holds a car's seat and entry points for a driver character and builds default points in Start
 * for any that are left unassigned. It also measures the height from the seat to the top of the
 * largest renderer under the vehicle root. The assigned driver object follows this component: it
 * is hidden when the component is disabled, shown when it is enabled and destroyed with it.
 * Unsetting the driver zeroes the adapter's horizontal, vertical and brake axes.
 */
using UnityEngine;

public class CarSeatsSystem : MonoBehaviour
{
  [SerializeField]
  private Transform _driverEnterPoint;
  [SerializeField]
  private Transform _driverPassangerEnterPoint;
  [SerializeField]
  private Transform _driverSeatPlace;
  [SerializeField]
  private CarInteractiveDoor _driverDoor;
  [SerializeField]
  private CarInteractiveDoor _driverPassangerDoor;
  private float _distDriverSitPlaseToRoof;
  private bool _isCharVisible = true;
  private Transform _humanDriver;

  public Transform DriverEnterPoint
  {
    get
    {
      return _driverEnterPoint;
    }
  }

  public Transform DriverPassangerEnterPoint
  {
    get
    {
      return _driverPassangerEnterPoint;
    }
  }

  public Transform DriverSeatPlace
  {
    get
    {
      return _driverSeatPlace;
    }
  }

  public CarInteractiveDoor DriverDoor
  {
    get
    {
      return _driverDoor;
    }
  }

  public CarInteractiveDoor DriverPassangerDoor
  {
    get
    {
      return _driverPassangerDoor;
    }
  }

  public bool IsCharVisible
  {
    get
    {
      return _isCharVisible;
    }
  }

  public float DistDriverSitPlaseToRoof
  {
    get
    {
      return _distDriverSitPlaseToRoof;
    }
  }

  private float GetBoundsVolume(Bounds bounds)
  {
    return bounds.size.x * bounds.size.y * bounds.size.z;
  }

  public Transform HumanDriver
  {
    get
    {
      return _humanDriver;
    }
    set
    {
      _humanDriver = value;
      if (_humanDriver == null)
      {
        // Only a null driver resets the axes; assigning a new driver leaves them as they are.
        GetComponentInParent<GTAVehicleAdapter>().HorizontalAxis = 0;
        GetComponentInParent<GTAVehicleAdapter>().VerticalAxis = 0;
        GetComponentInParent<GTAVehicleAdapter>().BrakeAxis = 0;
      }
    }
  }

  private void RecalcDistDriverSitPlaseToRoof(Bounds bounds)
  {
    // Height from the seat to the top of the largest bounds, half its size above the centre.
    _distDriverSitPlaseToRoof = (bounds.center - DriverSeatPlace.position).y + bounds.extents.y;
  }

  void OnDestroy()
  {
    if (HumanDriver)
      Destroy(HumanDriver.gameObject);
  }

  void OnDisable()
  {
    if (HumanDriver)
      HumanDriver.gameObject.SetActive(false);
  }

  void OnEnable()
  {
    if (HumanDriver)
      HumanDriver.gameObject.SetActive(true);
  }

  // Use this for initialization
  private void Start()
  {
    // With no seat assigned, a point half a unit below this object along its up axis is created
    // and used as the seat, and IsCharVisible turns false. This must run before the bounds scan
    // and the enter points, which both read the seat's position.
    if (_driverSeatPlace == null)
    {
      _isCharVisible = false;
      var emptyPoint = new GameObject("point");
      emptyPoint.transform.SetParent(transform);
      emptyPoint.transform.localPosition = Vector3.zero;
      emptyPoint.transform.position -= transform.up * 0.5f;
      emptyPoint.transform.localEulerAngles = Vector3.zero;

      _driverSeatPlace = emptyPoint.transform;
    }

    var maxBounds = new Bounds(Vector3.zero, Vector3.zero);
    // The scan includes inactive renderers anywhere under the root. The strict comparison keeps
    // the first of equal volumes, and with no renderer of positive volume the roof distance stays
    // 0.
    foreach (var rendererComponent in transform.root.GetComponentsInChildren<Renderer>(true))
    {
      if (GetBoundsVolume(maxBounds) < GetBoundsVolume(rendererComponent.bounds))
      {
        maxBounds = rendererComponent.bounds;
        RecalcDistDriverSitPlaseToRoof(rendererComponent.bounds);
      }
    }

    // Default enter points sit 1.5 units to each side along this object's right axis, turned to
    // face the seat.
    if (_driverEnterPoint == null)
    {
      var emptyPoint = new GameObject("point");
      emptyPoint.transform.SetParent(transform);
      emptyPoint.transform.localPosition = Vector3.zero;
      emptyPoint.transform.position -= transform.right * 1.5f;
      emptyPoint.transform.localEulerAngles = Vector3.zero;
      emptyPoint.transform.LookAt(_driverSeatPlace);

      _driverEnterPoint = emptyPoint.transform;
    }

    if (_driverPassangerEnterPoint == null)
    {
      var emptyPoint = new GameObject("point");
      emptyPoint.transform.SetParent(transform);
      emptyPoint.transform.localPosition = Vector3.zero;
      emptyPoint.transform.position += transform.right * 1.5f;
      emptyPoint.transform.localEulerAngles = Vector3.zero;
      emptyPoint.transform.LookAt(_driverSeatPlace);

      _driverPassangerEnterPoint = emptyPoint.transform;
    }
  }

  // Update is called once per frame
  void Update()
  {

  }
}
