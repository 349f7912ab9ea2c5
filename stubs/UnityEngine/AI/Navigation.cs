// Stand-in for Unity's navigation (UnityEngine.AI, plain): a walkable mesh of flat axis-aligned rectangles that the scene registers, queries on it, and agents that follow paths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        struct Area { public Vector2 lo, hi; public float y; public int area; }
        static readonly List<Area> rects = new List<Area>();
        // A point within Reach of a rectangle is on the mesh; rectangles that overlap or touch connect when their floors are at most Climb apart.
        const float Reach = 1f, Climb = 0.4f, Eps = 1e-4f;

        internal static void AddRect(Vector3 min, Vector3 max, int area)
        {
            rects.Add(new Area { lo = new Vector2(Mathf.Min(min.x, max.x), Mathf.Min(min.z, max.z)), hi = new Vector2(Mathf.Max(min.x, max.x), Mathf.Max(min.z, max.z)), y = min.y, area = area });
        }
        internal static void Clear() { rects.Clear(); }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            Vector3 p;
            int i = Nearest(sourcePosition, areaMask, maxDistance, out p);
            if (i < 0) return false;
            hit.position = p; hit.distance = Vector3.Distance(sourcePosition, p); hit.mask = 1 << rects[i].area;
            return true;
        }

        // True when both ends are on the mesh; a target that the source's part of the mesh does not reach gives a partial path to the nearest reachable point.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new Vector3[0];
            Vector3 a, b;
            if (!OnMesh(sourcePosition, areaMask, out a) || !OnMesh(targetPosition, areaMask, out b)) return false;
            path.points = Route(a, b, areaMask).ToArray();
            return true;
        }

        // The nearest point on the boundary of the walkable area; the normal points into the area.
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            Vector3 p;
            int s = Nearest(sourcePosition, areaMask, Reach, out p);
            if (s < 0) return false;
            float best = float.PositiveInfinity;
            foreach (Area r in rects)
            {
                if (!Walkable(r, areaMask) || Mathf.Abs(r.y - rects[s].y) > Climb) continue;
                for (int axis = 0; axis < 2; axis++)
                    for (int side = -1; side <= 1; side += 2)
                    {
                        int o = 1 - axis;
                        float c = side < 0 ? r.lo[axis] : r.hi[axis];
                        var spans = new List<Vector2> { new Vector2(r.lo[o], r.hi[o]) };
                        // Parts of the side that a neighbour continues past are inside the area.
                        foreach (Area n in rects)
                            if (Walkable(n, areaMask) && Mathf.Abs(n.y - r.y) <= Climb && (side < 0 ? n.lo[axis] < c - Eps && n.hi[axis] >= c - Eps : n.hi[axis] > c + Eps && n.lo[axis] <= c + Eps))
                                spans = Cut(spans, n.lo[o], n.hi[o]);
                        foreach (Vector2 span in spans)
                        {
                            var e = new Vector2();
                            e[axis] = c;
                            e[o] = Mathf.Clamp(o == 0 ? p.x : p.z, span.x, span.y);
                            var q = new Vector3(e.x, r.y, e.y);
                            float d = Vector3.Distance(p, q);
                            if (d >= best) continue;
                            best = d;
                            hit.position = q; hit.distance = d; hit.mask = 1 << r.area;
                            hit.normal = axis == 0 ? new Vector3(-side, 0, 0) : new Vector3(0, 0, -side);
                        }
                    }
            }
            return best < float.PositiveInfinity;
        }

        static bool Walkable(Area r, int mask) { return (mask & (1 << r.area)) != 0; }
        static Vector3 Closest(Area r, Vector3 p) { return new Vector3(Mathf.Clamp(p.x, r.lo.x, r.hi.x), r.y, Mathf.Clamp(p.z, r.lo.y, r.hi.y)); }
        static bool Linked(Area a, Area b)
        {
            return a.lo.x <= b.hi.x + Eps && b.lo.x <= a.hi.x + Eps && a.lo.y <= b.hi.y + Eps && b.lo.y <= a.hi.y + Eps && Mathf.Abs(a.y - b.y) <= Climb;
        }
        static List<Vector2> Cut(List<Vector2> spans, float from, float to)
        {
            var left = new List<Vector2>();
            foreach (Vector2 s in spans)
            {
                if (to <= s.x || from >= s.y) { left.Add(s); continue; }
                if (from > s.x) left.Add(new Vector2(s.x, from));
                if (to < s.y) left.Add(new Vector2(to, s.y));
            }
            return left;
        }

        // The rectangle of the mask nearest to p within maxDistance (-1 if none), and the nearest point on it.
        static int Nearest(Vector3 p, int mask, float maxDistance, out Vector3 point)
        {
            int best = -1;
            float bestDistance = maxDistance;
            point = p;
            for (int i = 0; i < rects.Count; i++)
            {
                if (!Walkable(rects[i], mask)) continue;
                Vector3 q = Closest(rects[i], p);
                float d = Vector3.Distance(p, q);
                if (d < bestDistance || best < 0 && d <= bestDistance) { best = i; bestDistance = d; point = q; }
            }
            return best;
        }
        internal static bool OnMesh(Vector3 p, int mask, out Vector3 point) { return Nearest(p, mask, Reach, out point) >= 0; }

        // Corners from a (on the mesh) to the point nearest b that a's part of the mesh reaches, through the overlaps of the rectangles on the way.
        internal static List<Vector3> Route(Vector3 a, Vector3 b, int mask)
        {
            int s = Nearest(a, mask, Reach, out a), n = rects.Count, goal = s;
            var cost = new float[n];
            var prev = new int[n];
            var at = new Vector3[n];
            var done = new bool[n];
            for (int i = 0; i < n; i++) { cost[i] = float.PositiveInfinity; prev[i] = -1; }
            cost[s] = 0; at[s] = a;
            for (int u = s; u >= 0; u = Cheapest(cost, done))
            {
                done[u] = true;
                if (Vector3.Distance(Closest(rects[u], b), b) < Vector3.Distance(Closest(rects[goal], b), b) - Eps) goal = u;
                for (int v = 0; v < n; v++)
                {
                    if (done[v] || !Walkable(rects[v], mask) || !Linked(rects[u], rects[v])) continue;
                    Vector3 e = Portal(u, v, at[u]);
                    float c = cost[u] + Vector3.Distance(at[u], e);
                    if (c < cost[v]) { cost[v] = c; prev[v] = u; at[v] = e; }
                }
            }
            var corners = new List<Vector3> { Closest(rects[goal], b) };
            for (int v = goal; prev[v] >= 0; v = prev[v]) corners.Insert(0, Portal(prev[v], v, b));
            corners.Insert(0, a);
            for (int i = corners.Count - 1; i > 0; i--) if ((corners[i] - corners[i - 1]).sqrMagnitude < Eps * Eps) corners.RemoveAt(i);
            return corners;
        }
        static int Cheapest(float[] cost, bool[] done)
        {
            int u = -1;
            for (int i = 0; i < cost.Length; i++) if (!done[i] && cost[i] < float.PositiveInfinity && (u < 0 || cost[i] < cost[u])) u = i;
            return u;
        }
        // The point of the overlap of rectangles u and v nearest p, on v's floor.
        static Vector3 Portal(int u, int v, Vector3 p)
        {
            Area a = rects[u], b = rects[v];
            return new Vector3(Mathf.Clamp(p.x, Mathf.Max(a.lo.x, b.lo.x), Mathf.Min(a.hi.x, b.hi.x)), b.y, Mathf.Clamp(p.z, Mathf.Max(a.lo.y, b.lo.y), Mathf.Min(a.hi.y, b.hi.y)));
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])points.Clone(); } }
    }

    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// Stored only; this agent never steers round other agents, while Unity's agents avoid each
        /// other at this quality level.
        /// </summary>
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        float angularSpeed = 120f;
        [NonSerialized] bool placed, stopped;
        [NonSerialized] Vector3 simulated, moved;
        [NonSerialized] readonly List<Vector3> corners = new List<Vector3>();

        // The agent's own position: the transform's while updatePosition is on; put onto the mesh when within reach of it.
        Vector3 here
        {
            get
            {
                if (updatePosition || !placed) nextPosition = transform.position;
                return simulated;
            }
        }
        public Vector3 nextPosition
        {
            get { return here; }
            set
            {
                Vector3 p;
                simulated = NavMesh.OnMesh(value, NavMesh.AllAreas, out p) ? p : value;
                placed = true;
            }
        }
        public bool isOnNavMesh { get { Vector3 p; return isActiveAndEnabled && NavMesh.OnMesh(here, NavMesh.AllAreas, out p); } }
        public Vector3 velocity { get { return moved; } }
        public Vector3 desiredVelocity { get { return stopped || corners.Count == 0 ? Vector3.zero : (corners[0] - here).normalized * speed; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            corners.Clear();
            // The route is built at once, so no path is ever pending; Unity may compute it over
            // later frames.
            corners.AddRange(NavMesh.Route(here, target, NavMesh.AllAreas).Skip(1));
            return true;
        }
        public void Stop() { stopped = true; moved = Vector3.zero; }

        internal static void StepAll()
        {
            foreach (NavMeshAgent agent in Engine.FindAll(typeof(NavMeshAgent), false).ToArray())
                if (agent.enabled) agent.Advance(Time.deltaTime);
        }
        // Moves along the path at speed, the transform too when updatePosition is on, turning toward the motion when updateRotation is on.
        void Advance(float dt)
        {
            // Full speed applies from the first frame and motion ends exactly on the last corner,
            // unlike Unity's agent, which gains speed at its acceleration and, with autoBraking,
            // slows before the end.
            Vector3 p = here, from = p;
            for (float left = stopped ? 0f : speed * dt; left > 0f && corners.Count > 0;)
            {
                float d = Vector3.Distance(p, corners[0]);
                if (d > left) { p = Vector3.MoveTowards(p, corners[0], left); break; }
                p = corners[0];
                corners.RemoveAt(0);
                left -= d;
            }
            simulated = p;
            moved = dt > 0f ? (p - from) / dt : Vector3.zero;
            if (updatePosition) transform.position = p;
            var flat = new Vector3(moved.x, 0f, moved.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
