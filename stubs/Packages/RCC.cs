// Stand-in for Realistic Car Controller (RCC_Camera, RCC_AICarController, RCC_CarControllerV3): a chase camera, an AI car that drives at its checkpoints, and the car lookup the game calls.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public static RCC_Camera Instance;
    public Transform playerCar;

    void Awake() { Instance = this; }

    public void SetPlayerCar(GameObject player) { playerCar = player.transform; }

    // Behind and above the car, looking at it.
    void LateUpdate()
    {
        if (playerCar == null) return;
        transform.position = playerCar.position - playerCar.forward * 6f + Vector3.up * 2f;
        transform.LookAt(playerCar);
    }
}

public class RCC_AICarController : MonoBehaviour
{
    public Transform target;
    public float maximumSpeed = 100f;

    // Drives straight at target at maximumSpeed (km/h); within 1 unit of it, moves on to its next sibling, and stops at the last one.
    void FixedUpdate()
    {
        if (target == null) return;
        Vector3 to = Vector3.ProjectOnPlane(target.position - transform.position, Vector3.up);
        if (to.magnitude < 1f)
        {
            int next = target.GetSiblingIndex() + 1;
            if (target.parent == null || next >= target.parent.childCount) { Drive(Vector3.zero); return; }
            target = target.parent.GetChild(next);
            to = Vector3.ProjectOnPlane(target.position - transform.position, Vector3.up);
        }
        Drive(to.normalized * maximumSpeed / 3.6f);
    }

    void Drive(Vector3 velocity)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null) body.velocity = velocity;
        else transform.position += velocity * Time.deltaTime;
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    // Not the package's API (the game calls it): the nearest enabled car within distance of position, or null.
    public static Transform CompareDistanceToCar(Vector3 position, float distance)
    {
        Transform nearest = null;
        foreach (RCC_CarControllerV3 car in FindObjectsOfType<RCC_CarControllerV3>())
        {
            float d = Vector3.Distance(car.transform.position, position);
            if (car.enabled && d <= distance) { distance = d; nearest = car.transform; }
        }
        return nearest;
    }
}
