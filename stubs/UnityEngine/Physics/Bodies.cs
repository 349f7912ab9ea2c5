// Stand-in for Unity's colliders (world bounds from position and scale, rotation ignored), Rigidbody (falls with useGravity), Rigidbody2D and joints.

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledRaw = true;
        public bool enabled { get { return enabledRaw; } set { enabledRaw = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        public Bounds bounds { get { return At(transform.position); } }
        // The bounds the collider would have at that position.
        internal Bounds At(Vector3 position)
        {
            Vector3 s = transform.lossyScale;
            return Shape(position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
        internal virtual Bounds Shape(Vector3 position, Vector3 scale) { return new Bounds(position, Vector3.zero); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds Shape(Vector3 position, Vector3 scale) { return new Bounds(position + Vector3.Scale(scale, center), Vector3.Scale(scale, size)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds Shape(Vector3 position, Vector3 scale)
        {
            float r = radius * Mathf.Max(scale.x, scale.y, scale.z);
            return new Bounds(position + Vector3.Scale(scale, center), Vector3.one * 2f * r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds Shape(Vector3 position, Vector3 scale)
        {
            float r = radius * Mathf.Max(direction == 0 ? 0 : scale.x, direction == 1 ? 0 : scale.y, direction == 2 ? 0 : scale.z);
            Vector3 size = Vector3.one * 2f * r;
            size[direction] = Mathf.Max(2f * r, height * scale[direction]);
            return new Bounds(position + Vector3.Scale(scale, center), size);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float drag { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            Vector3 change = mode == ForceMode.Force ? force * dt / mass : mode == ForceMode.Acceleration ? force * dt : mode == ForceMode.Impulse ? force / mass : force;
            // A joint on the body breaks when holding it would take more than its breakForce.
            float strain = change.magnitude * mass / dt;
            foreach (Joint j in GetComponents<Joint>())
                if (strain > j.breakForce)
                {
                    foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnJointBreak", new object[] { strain });
                    DestroyImmediate(j);
                }
            // Velocity changes at once here, whereas Unity stores the force and applies it during
            // the next physics step.
            velocity += change;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    // A joint holds its rigidbody in place (it does not move by velocity) until an applied force breaks it.
    public class Joint : Component
    {
        public float breakForce { get; set; } = Mathf.Infinity;
    }
    public class FixedJoint : Joint { }
}
