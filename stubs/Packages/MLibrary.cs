// Stand-in for the M* 2D helper library (MSound, MMusic, MSprite, MApplication, Renderer.IsVisibleFrom): plain values over the engine's transforms and cameras.
using UnityEngine;

public static class MSound
{
    public static float volume { get; set; } = 1f;
    static MSound() { Engine.Resetting += () => volume = 1f; }
}

public static class MMusic
{
    public static float volume { get; set; } = 1f;
    static MMusic() { Engine.Resetting += () => volume = 1f; }
}

// A sprite as its transform places it; its size is the renderer's world size, or the scale (1 unit at scale 1) without one.
public class MSprite : MonoBehaviour
{
    [SerializeField] float m_Alpha = 1f;

    public float x { get { return transform.position.x; } set { Vector3 p = transform.position; p.x = value; transform.position = p; } }
    public float y { get { return transform.position.y; } set { Vector3 p = transform.position; p.y = value; transform.position = p; } }
    public float scaleX { get { return transform.localScale.x; } set { Vector3 s = transform.localScale; s.x = value; transform.localScale = s; } }
    public float scaleY { get { return transform.localScale.y; } set { Vector3 s = transform.localScale; s.y = value; transform.localScale = s; } }
    public float width { get { Renderer r = GetComponent<Renderer>(); return r != null ? r.bounds.size.x : transform.lossyScale.x; } }
    public float height { get { Renderer r = GetComponent<Renderer>(); return r != null ? r.bounds.size.y : transform.lossyScale.y; } }
    public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
}

public class MApplication
{
    static MApplication current;
    public static MApplication instance { get { return current ?? (current = new MApplication()); } }

    // The main camera's orthographic view in world units; without a camera, orthographic size 5 at the origin.
    public Rect worldViewArea
    {
        get
        {
            Camera cam = Camera.main;
            float h = 2f * (cam != null ? cam.orthographicSize : 5f);
            float w = h * (cam != null ? cam.aspect : (float)Screen.width / Screen.height);
            Vector3 c = cam != null ? cam.transform.position : Vector3.zero;
            return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
        }
    }
}

public static class RendererExtensions
{
    // True when the renderer's bounds meet the camera's view: the viewport span of the bounds' corners in front of the camera overlaps the screen.
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
    {
        Bounds b = renderer.bounds;
        Vector2 min = Vector2.positiveInfinity, max = Vector2.negativeInfinity;
        for (int i = 0; i < 8; i++)
        {
            Vector3 v = camera.WorldToViewportPoint(b.center + Vector3.Scale(b.extents, new Vector3(i & 1, i >> 1 & 1, i >> 2) * 2 - Vector3.one));
            if (v.z <= 0) continue;
            min = Vector2.Min(min, v);
            max = Vector2.Max(max, v);
        }
        return min.x <= 1 && max.x >= 0 && min.y <= 1 && max.y >= 0;
    }
}
