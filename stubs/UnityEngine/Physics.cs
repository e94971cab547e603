// Stand-in for the Unity engine's input, physics and camera: typed commands set the fingers and
// keys; colliders are boxes (turned with their transform) and spheres that give raycasts, overlaps
// and trigger/collision messages; the camera projects with its real position, rotation and field of view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition, rawPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1
    }

    public static class Input
    {
        static List<Touch> fingers = new List<Touch>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 lastMouse;

        // Host side: the fingers on the screen this frame, a key pressed this frame, an axis held.
        public static void SetTouches(params Touch[] t) { fingers = t.ToList(); if (t.Length > 0) lastMouse = t[0].position; }
        public static void PressKey(KeyCode k) { down.Add(k); held.Add(k); }
        internal static void Reset() { fingers.Clear(); down.Clear(); held.Clear(); up.Clear(); axes.Clear(); }
        internal static void BeginFrame() { }
        /// <summary>
        /// A key given by PressKey is held only for the frame it was pressed in: at this frame's
        /// end it leaves the held set, and GetKeyUp is true through the next frame. A real key
        /// stays held until it is let go.
        /// </summary>
        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
        }

        public static int touchCount { get { return fingers.Count; } }
        public static Touch GetTouch(int index) { return fingers[index]; }
        public static Touch[] touches { get { return fingers.ToArray(); } }
        public static Vector3 mousePosition { get { return fingers.Count > 0 ? (Vector3)fingers[0].position : lastMouse; } }
        public static bool GetMouseButtonDown(int b) { return b == 0 && fingers.Count > 0 && fingers[0].phase == TouchPhase.Began; }
        public static bool GetMouseButton(int b) { return b == 0 && fingers.Count > 0 && fingers[0].phase != TouchPhase.Ended && fingers[0].phase != TouchPhase.Canceled; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && fingers.Count > 0 && fingers[0].phase == TouchPhase.Ended; }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        // The default axes of the engine's input settings, from their keys; SetAxis overrides.
        static readonly Dictionary<string, (KeyCode[] plus, KeyCode[] minus)> keyAxes = new Dictionary<string, (KeyCode[], KeyCode[])>
        {
            { "Vertical", (new[] { KeyCode.W, KeyCode.UpArrow }, new[] { KeyCode.S, KeyCode.DownArrow }) },
            { "Horizontal", (new[] { KeyCode.D, KeyCode.RightArrow }, new[] { KeyCode.A, KeyCode.LeftArrow }) },
        };
        /// <summary>
        /// The key axes jump straight to -1, 0 or 1 here, and give 0 when keys on both sides are
        /// held. Unity's GetAxis eases towards the value using the axis's sensitivity and gravity,
        /// as GetAxisRaw does not.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out var v)) return v;
            if (!keyAxes.TryGetValue(name, out var k)) return 0f;
            return (k.plus.Any(GetKey) ? 1f : 0f) - (k.minus.Any(GetKey) ? 1f : 0f);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// Only the other collider is filled in here, while Unity's Collision also carries contact
    /// points, relative velocity and impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    /// <summary>
    /// Nothing in this stub moves a Rigidbody. There is no velocity or gravity, useGravity is never
    /// read, and isKinematic and collisionDetectionMode only steer the contact messages in Step.
    /// </summary>
    public class Rigidbody : Component
    {
        public CollisionDetectionMode collisionDetectionMode;
        internal Vector3? lastPosition;
        public bool isKinematic, useGravity = true;
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public bool isTrigger;
        public bool enabled = true;
        protected Collider() { all.Add(this); }
        internal bool Live { get { return !destroyed && enabled && go != null && !go.isPrefab && go.activeInHierarchy; } }
        public Rigidbody attachedRigidbody { get { return go == null ? null : go.GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }
        internal virtual bool Sphere(out Vector3 c, out float r) { c = default(Vector3); r = 0; return false; }
        internal virtual bool Intersect(Ray ray, out float dist)
        {
            var b = bounds;
            return RayBox(ray.origin, ray.direction, b.min, b.max, out dist);
        }
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) { dist = 0; return false; } continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { dist = 0; return false; }
            }
            dist = tmin;
            return true;
        }
        internal virtual float SqrDistance(Vector3 p) { return (bounds.ClosestPoint(p) - p).sqrMagnitude; }
        internal bool Overlaps(Collider o)
        {
            bool s1 = Sphere(out var c1, out var r1), s2 = o.Sphere(out var c2, out var r2);
            if (s1 && s2) return (c1 - c2).sqrMagnitude <= (r1 + r2) * (r1 + r2);
            if (s1) return o.SqrDistance(c1) <= r1 * r1;
            if (s2) return SqrDistance(c2) <= r2 * r2;
            if (this is BoxCollider a && o is BoxCollider b) return BoxCollider.Intersects(a, b);
            return bounds.Intersects(o.bounds);
        }
        protected Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            var t = transform;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            var e = size * 0.5f;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    // A box is tested as it lies, turned with its transform.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return BoxBounds(center, size); } }

        internal override bool Intersect(Ray ray, out float dist)
        {
            var t = transform;
            var o = t.InverseTransformPoint(ray.origin);
            var e = size * 0.5f;
            return RayBox(o, t.InverseTransformPoint(ray.origin + ray.direction) - o, center - e, center + e, out dist);
        }
        internal override float SqrDistance(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            var e = size * 0.5f;
            var closest = new Vector3(Mathf.Clamp(l.x, center.x - e.x, center.x + e.x), Mathf.Clamp(l.y, center.y - e.y, center.y + e.y), Mathf.Clamp(l.z, center.z - e.z, center.z + e.z));
            return (transform.TransformPoint(closest) - p).sqrMagnitude;
        }
        // The world centre and half-edges.
        Vector3[] Frame(out Vector3 c)
        {
            var t = transform;
            var e = size * 0.5f;
            c = t.TransformPoint(center);
            return new[] { t.TransformPoint(center + new Vector3(e.x, 0, 0)) - c, t.TransformPoint(center + new Vector3(0, e.y, 0)) - c, t.TransformPoint(center + new Vector3(0, 0, e.z)) - c };
        }
        // Separating axes: the faces of both boxes and the crossings of their edges.
        internal static bool Intersects(BoxCollider a, BoxCollider b)
        {
            var ea = a.Frame(out var ca);
            var eb = b.Frame(out var cb);
            var axes = new List<Vector3>(ea.Concat(eb));
            foreach (var u in ea) foreach (var v in eb) axes.Add(Vector3.Cross(u, v));
            foreach (var axis in axes)
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                float ra = ea.Sum(v => Math.Abs(Vector3.Dot(v, axis))), rb = eb.Sum(v => Math.Abs(Vector3.Dot(v, axis)));
                if (Math.Abs(Vector3.Dot(cb - ca, axis)) > ra + rb) return false;
            }
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool Sphere(out Vector3 c, out float r)
        {
            var s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }
        public override Bounds bounds { get { Sphere(out var c, out var r); return new Bounds(c, Vector3.one * r * 2); } }
        internal override bool Intersect(Ray ray, out float dist)
        {
            Sphere(out var c, out var r);
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
            dist = 0;
            if (disc < 0) return false;
            var sq = (float)Math.Sqrt(disc);
            dist = -b - sq;
            if (dist < 0) dist = -b + sq;
            if (dist < 0) return false;
            if (cc < 0) dist = 0;
            return true;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2))); }
        static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live(int mask)
        {
            Collider.all.RemoveAll(c => c.destroyed);
            return Collider.all.Where(c => c.Live && (mask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live(layerMask))
            {
                if (c.isTrigger && !queriesHitTriggers) continue;
                // A ray that starts inside a collider hits it at distance 0 here. RayBox clamps
                // the entry to 0, and the sphere test sets 0 when the origin is inside. Unity's
                // raycasts do not detect colliders that contain the ray's origin.
                if (c.Intersect(ray, out var d) && d <= maxDistance)
                {
                    var p = ray.GetPoint(d);
                    // The normal here points from the hit point back to the ray's origin, not
                    // along the collider's surface normal as in Unity.
                    hits.Add(new RaycastHit { collider = c, distance = d, point = p, normal = (ray.origin - p).normalized });
                }
            }
            // Results come out sorted nearest first here, while Unity documents the order of
            // RaycastAll results as undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Engine.Message(b, message, arg);
        }
        static void SendBoth(Collider a, Collider b, string message, bool collision)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object arg = collision ? new Collision { collider = other } : (object)other;
                Send(self.gameObject, message, arg);
                var rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject) Send(rb.gameObject, message, arg);
            }
        }

        static bool Dynamic(Collider c) { var rb = c.attachedRigidbody; return rb != null && !rb.isKinematic; }

        // Once a frame, before Update: trigger and collision messages for pairs where one side has a Rigidbody.
        internal static void Step()
        {
            // Unity sends these messages from its fixed-timestep physics step and pushes solid
            // bodies apart. Here contacts are only tested, never resolved, so overlapping
            // colliders keep sending Stay messages until scripts move them apart.
            var live = Live(AllLayers).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live)
            {
                var ra = a.attachedRigidbody;
                if (ra == null) continue;
                bool touched = false;
                foreach (var b in live)
                {
                    if (a == b) continue;
                    var rb = b.attachedRigidbody;
                    if (rb == ra || (rb != null && b.id < a.id)) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (a.Overlaps(b)) { now.Add(a.id < b.id ? (a, b) : (b, a)); touched |= !a.isTrigger && !b.isTrigger; }
                }
                // A continuous body also meets the first collider on its way since the last frame.
                var from = ra.lastPosition;
                ra.lastPosition = ra.transform.position;
                if (touched || ra.collisionDetectionMode == CollisionDetectionMode.Discrete || from == null) continue;
                var way = ra.transform.position - from.Value;
                if (way.sqrMagnitude < 1e-6f) continue;
                Collider first = null; float best = way.magnitude;
                foreach (var b in live)
                {
                    if (b.attachedRigidbody == ra || b.isTrigger || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (b.Intersect(new Ray(from.Value, way), out var d) && d <= best) { best = d; first = b; }
                }
                if (first != null) now.Add(a.id < first.id ? (a, first) : (first, a));
            }
            foreach (var p in now.ToList())
            {
                bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
                // Colliders touching send collision messages only when one side is a moving (not
                // kinematic) Rigidbody.
                if (!trigger && !Dynamic(p.Item1) && !Dynamic(p.Item2)) { now.Remove(p); continue; }
                if (!pairs.Contains(p)) SendBoth(p.Item1, p.Item2, trigger ? "OnTriggerEnter" : "OnCollisionEnter", !trigger);
                else SendBoth(p.Item1, p.Item2, trigger ? "OnTriggerStay" : "OnCollisionStay", !trigger);
            }
            foreach (var p in pairs)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live)
                {
                    bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
                    SendBoth(p.Item1, p.Item2, trigger ? "OnTriggerExit" : "OnCollisionExit", !trigger);
                }
            pairs = now;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.FindObjects(typeof(Camera)))
                    if (o is Camera c && c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var v = ScreenToViewportPoint(p);
            float x = v.x * 2 - 1, y = v.y * 2 - 1;
            var t = transform;
            if (orthographic)
                return new Ray(t.position + t.rotation * new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane), t.forward);
            float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var dir = t.rotation * new Vector3(x * th * aspect, y * th, 1f);
            return new Ray(t.position, dir);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var t = transform;
            var l = Quaternion.Inverse(t.rotation) * (w - t.position);
            if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2, (l.y / orthographicSize + 1) / 2, l.z);
            float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3((l.x / (l.z * th * aspect) + 1) / 2, (l.y / (l.z * th) + 1) / 2, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
    }
}
