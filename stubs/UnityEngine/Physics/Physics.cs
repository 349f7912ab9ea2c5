// Stand-in for Unity's Physics (plain): raycasts and overlaps on collider bounds, rigidbodies moved by velocity and gravity
// and resting on what is under them, trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction).Length > 0;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Live(layerMask, queryTriggerInteraction).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        // Enabled colliders on active scene objects whose layer is in the mask; triggers too unless told to ignore them.
        static IEnumerable<Collider> Live(int layerMask, QueryTriggerInteraction query)
        {
            foreach (GameObject g in Engine.Objects)
                if (g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                    foreach (Component c in g.components.ToArray())
                        if (c is Collider col && !col.destroyed && col.enabled && !(col.isTrigger && query == QueryTriggerInteraction.Ignore)) yield return col;
        }
        // Hits along the ray up to maxDistance, nearest first; a collider holding the origin is not hit.
        static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask, query))
            {
                Bounds b = c.bounds;
                float d;
                if (!b.Contains(origin) && b.IntersectRay(ray, out d) && d <= maxDistance) hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // One fixed step: free rigidbodies fall (with useGravity) and move by their velocity (slowed by their drag),
        // a falling one coming to rest on a solid collider under it; then trigger pairs are updated and told.
        internal static void Step()
        {
            KeyValuePair<Collider, Bounds>[] solids = null;
            foreach (Rigidbody rb in Engine.FindAll(typeof(Rigidbody), false).ToArray())
                if (!rb.isKinematic && rb.GetComponent<Joint>() == null)
                {
                    // Gravity is fixed at 9.81 downward here, while Unity reads Physics.gravity,
                    // which scripts can change.
                    if (rb.useGravity) rb.velocity += new Vector3(0f, -9.81f, 0f) * Time.fixedDeltaTime;
                    if (rb.drag > 0) rb.velocity *= Mathf.Clamp01(1f - rb.drag * Time.fixedDeltaTime);
                    Vector3 next = rb.transform.position + rb.velocity * Time.fixedDeltaTime;
                    if (rb.velocity.y < 0f)
                    {
                        solids = solids ?? Live(AllLayers, QueryTriggerInteraction.Ignore).Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds)).ToArray();
                        float floor = Floor(rb, next.y, solids);
                        if (floor > next.y) { next.y = floor; rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z); }
                    }
                    // Only a fall is stopped by what lies under the body; sideways or upward
                    // motion passes through solid colliders, and no OnCollision messages are sent,
                    // unlike Unity.
                    rb.transform.position = next;
                }

            Collider[] live = Live(AllLayers, QueryTriggerInteraction.Collide).ToArray();
            Bounds[] bounds = live.Select(c => c.bounds).ToArray();
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    // Two overlapping colliders without any rigidbody still form a trigger pair
                    // here, while Unity sends trigger messages only when at least one of the two
                    // has a rigidbody.
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    now[Key(a, b)] = new[] { a, b };
                }
            Dictionary<long, Collider[]> before = pairs;
            pairs = now;
            foreach (var p in before) if (!now.ContainsKey(p.Key)) Tell(p.Value, "OnTriggerExit");
            foreach (var p in now) Tell(p.Value, before.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        // The lowest height the body falls to from y: where one of its solid colliders meets the top of another under it
        // (solids: the step's solid colliders with their bounds).
        static float Floor(Rigidbody rb, float y, KeyValuePair<Collider, Bounds>[] solids)
        {
            foreach (Collider c in rb.GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.attachedRigidbody != rb) continue;
                Bounds b = c.bounds;
                float feet = c.At(c.transform.position - rb.transform.position).min.y;
                foreach (var other in solids)
                {
                    Bounds o = other.Value;
                    if (o.max.y <= b.min.y + 1e-4f && b.min.x < o.max.x && o.min.x < b.max.x && b.min.z < o.max.z && o.min.z < b.max.z && other.Key.attachedRigidbody != rb)
                        y = Mathf.Max(y, o.max.y - feet);
                }
            }
            return y;
        }
        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }
        static void Tell(Collider[] pair, string message)
        {
            Deliver(pair[0], pair[1], message);
            Deliver(pair[1], pair[0], message);
        }
        // To every script, enabled or not, on the collider's object and on its rigidbody's object.
        static void Deliver(Collider self, Collider other, string message)
        {
            if (self.gameObject == null || !self.gameObject.activeInHierarchy) return;
            Rigidbody rb = self.attachedRigidbody;
            var targets = new List<GameObject> { self.gameObject };
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject g in targets)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed) Engine.Send(mb, message, new object[] { other });
        }

        // Trigger pairs and the walkable mesh belong to a scene.
        internal static void ClearPairs()
        {
            pairs.Clear();
            AI.NavMesh.Clear();
        }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
    }
}
