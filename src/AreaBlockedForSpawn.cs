/*
 * Keeps this object's transform in the shared AreasBlockedForSpawn set while it is enabled, and
 * strips its renderer so the area stays invisible in play.
 */
using UnityEngine;

public class AreaBlockedForSpawn : MonoBehaviour
{
    void Start()
    {
        if (GetComponent<Renderer>())
        {
            Destroy(GetComponent<Renderer>());
        }
    }

    void OnEnable()
    {
        // Registration follows enable and disable, so a deactivated area stops blocking spawns
        // until it is enabled again.
        StaticDrivingByRoadsPathBuilder.AreasBlockedForSpawn.Add(transform);
        Debug.Log("Add");
    }

    void OnDisable()
    {
        StaticDrivingByRoadsPathBuilder.AreasBlockedForSpawn.Remove(transform);
        Debug.Log("Remove");
    }
}
