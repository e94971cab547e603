// Stand-in for UnityEngine.AI: a NavMeshAgent moves at its speed toward its destination, around
// the boxes of enabled NavMeshObstacles, over a grid path; PathPartial when the way is shut.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners { get { return points; } }
    }

    public class NavMeshObstacle : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// Carving is ignored: FindPath routes around every enabled obstacle, whereas in Unity an
        /// obstacle that does not carve only affects local avoidance, not paths.
        /// </summary>
        public bool carving;
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Box;
        internal Bounds WorldBounds()
        {
            var t = transform;
            // A capsule is treated as a box of its diameter and height.
            var s = shape == NavMeshObstacleShape.Box ? size : new Vector3(radius * 2, height, radius * 2);
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            var e = s * 0.5f;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }
    public enum NavMeshObstacleShape { Capsule, Box }

    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
        /// <summary>
        /// Acceleration is unused: the agent moves at full speed from its first step and stops
        /// without slowing.
        /// </summary>
        public float speed = 3.5f, acceleration = 8f, stoppingDistance, radius = 0.5f;
        public bool updateRotation = true, updatePosition = true;
        /// <summary>
        /// Unused here, so agents never steer around each other.
        /// </summary>
        public int avoidancePriority = 50;
        public Vector3 velocity;
        NavMeshPath current = new NavMeshPath();
        int corner;
        Vector3 dest;
        bool stopped, hasDest;
        public NavMeshAgent() { all.Add(this); }

        public bool isStopped
        {
            get { return stopped; }
            set
            {
                if (!isOnNavMesh) { Debug.LogError("\"isStopped\" can only be called on an active agent that has been placed on a NavMesh."); return; }
                stopped = value; if (value) velocity = Vector3.zero;
            }
        }
        /// <summary>
        /// Unlike Unity, no mesh is checked, so an active, enabled agent counts as on the mesh
        /// anywhere.
        /// </summary>
        public bool isOnNavMesh { get { return go != null && gameObject.activeInHierarchy && enabled; } }
        public bool hasPath { get { return hasDest && corner < current.points.Length; } }
        /// <summary>
        /// Paths are found synchronously inside SetDestination, so this is always false, unlike
        /// Unity, where it stays true while a path is being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public NavMeshPath path { get { return current; } set { current = value; corner = 0; hasDest = true; } }
        public Vector3 destination { get { return hasDest ? dest : transform.position; } set { SetDestination(value); } }
        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

        public bool SetDestination(Vector3 target)
        {
            // Unity logs this error and returns false instead of throwing.
            if (!isOnNavMesh) throw new InvalidOperationException("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
            dest = target; hasDest = true;
            current = NavMesh.FindPath(transform.position, target, this);
            corner = 0;
            return current.status != NavMeshPathStatus.PathInvalid;
        }
        public void ResetPath() { hasDest = false; current = new NavMeshPath(); corner = 0; velocity = Vector3.zero; }
        // A disabled agent leaves the mesh; enabled again it starts afresh, with no path and not stopped.
        internal override void OnEnabledChanged(bool value) { if (!value) { ResetPath(); stopped = false; } }

        internal void Step(float dt)
        {
            if (!hasDest || stopped || dt <= 0) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            float budget = speed * dt;
            var start = pos;
            while (budget > 0 && corner < current.points.Length)
            {
                var target = current.points[corner];
                // The agent keeps its own height instead of following the height of the mesh
                // surface.
                target.y = pos.y;
                bool last = corner == current.points.Length - 1;
                var d = target - pos;
                float dist = d.magnitude;
                if (last && dist <= stoppingDistance) { corner++; break; }
                float step = last ? Math.Min(budget, Math.Max(0, dist - stoppingDistance)) : Math.Min(budget, dist);
                if (dist > 1e-4f) pos += d / dist * step;
                budget -= step;
                if (!last && dist - step < 1e-3f) corner++;
                else if (last && dist - step <= stoppingDistance + 1e-3f) { corner++; break; }
                else break;
            }
            var moved = pos - start;
            velocity = dt > 0 ? moved / dt : Vector3.zero;
            if (updatePosition) transform.position = pos;
            // Rotation snaps to the direction of movement at each step rather than turning at an
            // angular speed.
            if (updateRotation && moved.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(Flat(moved));
        }

        internal static void StepAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToList())
                if (a.go != null && !a.go.isPrefab && a.isActiveAndEnabled) a.Step(Time.deltaTime);
        }
    }

    public static class NavMesh
    {
        // The walkable area: a square around the origin of this half-size, in grid cells of CellSize.
        public static float Extent = 60f, CellSize = 1f;

        static bool Blocked(List<Bounds> obstacles, float x, float z, float pad)
        {
            foreach (var b in obstacles)
                if (x >= b.min.x - pad && x <= b.max.x + pad && z >= b.min.z - pad && z <= b.max.z + pad) return true;
            return false;
        }

        // A* over a grid of cells; cells inside an obstacle's box are shut. When the goal can't be
        // reached the path ends at the reachable cell nearest to it (PathPartial).
        internal static NavMeshPath FindPath(Vector3 from, Vector3 to, NavMeshAgent self)
        {
            var obstacles = new List<Bounds>();
            foreach (var o in Engine.FindObjects(typeof(NavMeshObstacle)))
            {
                var ob = (NavMeshObstacle)o;
                if (!ob.enabled || (self != null && ob.gameObject == self.gameObject)) continue;
                obstacles.Add(ob.WorldBounds());
            }
            var result = new NavMeshPath();
            float pad = self == null ? 0 : Math.Min(self.radius, CellSize * 0.45f);
            // A goal inside an obstacle moves to the nearest point beside it, as the nearest point
            // on the mesh; of two as near, the one toward the agent.
            for (int pass = 0; pass < 4; pass++)
                foreach (var b in obstacles)
                    if (to.x > b.min.x - pad && to.x < b.max.x + pad && to.z > b.min.z - pad && to.z < b.max.z + pad)
                    {
                        var aim = to;
                        var sides = new[]
                        {
                            new Vector3(b.min.x - pad - 0.01f, aim.y, aim.z), new Vector3(b.max.x + pad + 0.01f, aim.y, aim.z),
                            new Vector3(aim.x, aim.y, b.min.z - pad - 0.01f), new Vector3(aim.x, aim.y, b.max.z + pad + 0.01f),
                        };
                        to = sides.OrderBy(p => Math.Round((p - aim).magnitude, 3)).ThenBy(p => (p - from).sqrMagnitude).First();
                    }
            if (obstacles.Count == 0 || !SegmentBlocked(obstacles, from, to, pad))
            {
                result.points = new[] { from, to };
                result.status = NavMeshPathStatus.PathComplete;
                return result;
            }
            int n = (int)(Extent * 2 / CellSize);
            Func<float, int> cell = v => Mathf.Clamp(Mathf.FloorToInt((v + Extent) / CellSize), 0, n - 1);
            Func<int, float> centre = i => -Extent + (i + 0.5f) * CellSize;
            int sx = cell(from.x), sz = cell(from.z), gx = cell(to.x), gz = cell(to.z);
            var gScore = new Dictionary<int, float>();
            var came = new Dictionary<int, int>();
            var open = new SortedSet<(float, int)>();
            int start = sx * n + sz, goal = gx * n + gz;
            gScore[start] = 0;
            open.Add((0, start));
            int best = start; float bestH = float.MaxValue;
            while (open.Count > 0)
            {
                var (_, curr) = open.Min;
                open.Remove(open.Min);
                int cx = curr / n, cz = curr % n;
                float h = Mathf.Sqrt((cx - gx) * (cx - gx) + (cz - gz) * (cz - gz));
                if (h < bestH) { bestH = h; best = curr; }
                if (curr == goal) break;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (dx == 0 && dz == 0) continue;
                        int nx = cx + dx, nz = cz + dz;
                        if (nx < 0 || nz < 0 || nx >= n || nz >= n) continue;
                        int next = nx * n + nz;
                        if (next != goal && Blocked(obstacles, centre(nx), centre(nz), pad)) continue;
                        if (dx != 0 && dz != 0 && (Blocked(obstacles, centre(cx + dx), centre(cz), pad) || Blocked(obstacles, centre(cx), centre(cz + dz), pad))) continue;
                        float g = gScore[curr] + (dx != 0 && dz != 0 ? 1.4142f : 1f);
                        if (gScore.TryGetValue(next, out var old) && old <= g) continue;
                        gScore[next] = g; came[next] = curr;
                        open.Add((g + Mathf.Sqrt((nx - gx) * (nx - gx) + (nz - gz) * (nz - gz)), next));
                    }
            }
            var cells = new List<int>();
            for (int c = best; c != start; c = came[c]) cells.Add(c);
            cells.Reverse();
            var pts = new List<Vector3> { from };
            foreach (var c in cells) pts.Add(new Vector3(centre(c / n), from.y, centre(c % n)));
            bool complete = best == goal;
            if (complete) { if (pts.Count > 1) pts[pts.Count - 1] = to; else pts.Add(to); }
            // Drop corners that a straight line passes by.
            var smooth = new List<Vector3> { pts[0] };
            for (int i = 1; i < pts.Count; i++)
                if (i == pts.Count - 1 || SegmentBlocked(obstacles, smooth[smooth.Count - 1], pts[i + 1], pad)) smooth.Add(pts[i]);
            result.points = smooth.ToArray();
            result.status = complete ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return result;
        }

        static bool SegmentBlocked(List<Bounds> obstacles, Vector3 a, Vector3 b, float pad)
        {
            var d = new Vector3(b.x - a.x, 0, b.z - a.z);
            int steps = Math.Max(1, (int)(d.magnitude / (CellSize * 0.25f)));
            for (int i = 1; i < steps; i++)
            {
                var p = a + d * ((float)i / steps);
                if (Blocked(obstacles, p.x, p.z, pad)) return true;
            }
            return false;
        }
    }
}
