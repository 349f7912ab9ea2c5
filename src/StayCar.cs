using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A parked car, waiting for a driver; ID is its spawn place.
/// </summary>
public class StayCar : MonoBehaviour
{
    public int ID;

    private static List<StayCar> _cars = new List<StayCar>();

    void OnEnable()
    {
        _cars.Add(this);
    }

    void OnDisable()
    {
        _cars.Remove(this);
    }

    /// <summary>
    /// The nearest parked car within radius of point, or null.
    /// </summary>
    public static Transform CompareDistanceToCar(Vector3 point, float radius)
    {
        Transform nearest = null;
        foreach (StayCar car in _cars)
        {
            if (!car)
                continue;
            float distance = Vector3.Distance(car.transform.position, point);
            if (distance <= radius)
            {
                radius = distance;
                nearest = car.transform;
            }
        }
        return nearest;
    }
}
