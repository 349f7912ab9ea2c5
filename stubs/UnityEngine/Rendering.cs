// Stand-in for Unity's rendering types (Camera, renderers, materials, meshes, textures, sprites, fonts, lights, particle components): they hold values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        float fov = 60f, near = 0.3f, orthoSize = 5f;
        bool ortho;
        Color background = new Color(0.19f, 0.3f, 0.47f, 0f);
        CameraClearFlags clear = CameraClearFlags.Skybox;
        RenderTexture target;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main { get { return Engine.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        public float fieldOfView { get { return fov; } set { fov = value; } }
        public float nearClipPlane { get { return near; } set { near = value; } }
        public bool orthographic { get { return ortho; } set { ortho = value; } }
        public float orthographicSize { get { return orthoSize; } set { orthoSize = value; } }
        public Color backgroundColor { get { return background; } set { background = value; } }
        public CameraClearFlags clearFlags { get { return clear; } set { clear = value; } }
        public RenderTexture targetTexture { get { return target; } set { target = value; } }
        public int pixelWidth { get { return target != null ? target.width : Screen.width; } }
        public int pixelHeight { get { return target != null ? target.height : Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public void Render() { }

        // Half the view's height and width at distance z along the forward axis.
        Vector2 HalfSize(float z)
        {
            float h = ortho ? orthoSize : Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        // Viewport (0..1 across the view, z = distance along the camera's forward).
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(p.z);
            return new Vector3(0.5f + p.x / (2f * half.x), 0.5f + p.y / (2f * half.y), p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z)); }
        // The ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, near));
            return new Ray(origin, ortho ? transform.forward : origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f)); }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        Material mat;
        [NonSerialized] bool ownMaterial;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public Material sharedMaterial { get { return mat; } set { mat = value; ownMaterial = false; } }
        // Unity's per-renderer copy: the first read copies the shared material; later reads return that copy.
        public Material material
        {
            get
            {
                if (!ownMaterial) { mat = mat != null ? new Material(mat) { name = mat.name + " (Instance)" } : new Material(); ownMaterial = true; }
                return mat;
            }
            set { mat = value; ownMaterial = false; }
        }

        internal virtual Bounds LocalBounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
            }
        }
        // World-space box around the local bounds (the mesh's, the sprite's, or a unit cube without a mesh) as placed by the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite spr;
        public Sprite sprite { get { return spr; } set { spr = value; } }
        internal override Bounds LocalBounds { get { return spr != null ? spr.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        internal Material() { name = ""; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures); offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];

        public Mesh() { name = ""; }
        // Arrays are copied in and out, as Unity does.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0) return new Bounds();
                var b = new Bounds(verts[0], Vector3.zero);
                foreach (Vector3 v in verts) b.Encapsulate(v);
                return b;
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool ownMesh;
        public Mesh sharedMesh { get { return shared; } set { shared = value; ownMesh = false; } }
        // Unity's per-filter copy, made on the first read.
        public Mesh mesh
        {
            get
            {
                if (!ownMesh) { var m = new Mesh(); if (shared != null) { m.name = shared.name + " Instance"; m.vertices = shared.vertices; m.triangles = shared.triangles; } shared = m; ownMesh = true; }
                return shared;
            }
            set { sharedMesh = value; }
        }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }
    public sealed class Texture2D : Texture { public Texture2D(int width, int height) { w = width; h = height; name = ""; } }
    public sealed class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { w = width; h = height; name = ""; } }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect area;
        Vector2 pivotPixels;
        const float ppu = 100f;

        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { tex = texture, area = rect, pivotPixels = Vector2.Scale(pivot, rect.size), name = "" }; }
        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return area; } }
        // Local-space box: the rect in world units (100 pixels per unit), placed around the pivot.
        public Bounds bounds { get { Vector2 size = area.size / ppu; return new Bounds((Vector3)(size * 0.5f - pivotPixels / ppu), size); } }
    }

    public sealed class Font : Object
    {
        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
    }

    public sealed class Light : Behaviour
    {
        float lightIntensity = 1f, lightRange = 10f;
        Color lightColor = Color.white;
        public float intensity { get { return lightIntensity; } set { lightIntensity = value; } }
        public float range { get { return lightRange; } set { lightRange = value; } }
        public Color color { get { return lightColor; } set { lightColor = value; } }
    }

    public sealed class ParticleSystem : Component { }

    // Legacy particle emitter (Unity 5): emit flag and particle size range.
    public sealed class EllipsoidParticleEmitter : Component
    {
        bool emitting = true;
        float sizeMin = 0.1f, sizeMax = 0.1f;
        public bool emit { get { return emitting; } set { emitting = value; } }
        public float minSize { get { return sizeMin; } set { sizeMin = value; } }
        public float maxSize { get { return sizeMax; } set { sizeMax = value; } }
    }

    public static class QualitySettings
    {
        public static float lodBias { get; set; } = 1f;
    }
}
