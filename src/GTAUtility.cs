/*
 * Tests whether a transform's position lies inside a camera's view, using viewport coordinates.
 */
using UnityEngine;

public static class GTAUtility
{
    public static bool TransformInViewport(Transform transform, Camera camera)
    {
        Vector3 point = camera.WorldToViewportPoint(transform.position);
        // A positive z puts the point in front of the camera, and x and y within 0..1 keep it
        // inside the view, edges included.
        return point.z > 0 && point.x >= 0 && point.x <= 1 && point.y >= 0 && point.y <= 1;
    }
}
