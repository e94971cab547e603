// Stand-in for the Unity engine's player loop: script messages in Unity's order, coroutines,
// Invoke, Destroy at the end of the frame, DontDestroyOnLoad, Instantiate and scene bookkeeping.
// The host (start/) drives it one frame at a time with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex, handle;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class Engine
    {
        /// <summary>
        /// Each frame passes this fixed step to Time.Advance; in Unity the frame time follows the
        /// real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static TextWriter Out = Console.Out;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, dontDestroyScene;
        internal static int frame;
        internal static bool building, buildingPrefab;
        static readonly List<MonoBehaviour> builtBehaviours = new List<MonoBehaviour>();
        static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        static readonly List<InvokeState> invokes = new List<InvokeState>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static event Action BeforeUpdate, AfterUpdate, EndOfFrame;

        // Everything created inside builds a prefab or asset: its scripts never run.
        public static IDisposable Prefabs() { var was = buildingPrefab; buildingPrefab = true; return new Scope(() => buildingPrefab = was); }
        sealed class Scope : IDisposable { readonly Action a; public Scope(Action a) { this.a = a; } public void Dispose() { a(); } }

        public static void Reset()
        {
            foreach (var go in objects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); scenes.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            activeScene = dontDestroyScene = null;
            Time.Reset();
            Input.Reset();
            SceneManager.ResetState();
            DG.Tweening.DOTween.KillAll();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            main.Clear();
        }

        public static void Log(string line) { Out.WriteLine(line); Out.Flush(); }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            var key = (t, name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        public static void LogException(Exception e)
        {
            // Without UNITY_TRACE only the exception's type, message and first stack line are
            // printed; Unity's console keeps the whole trace.
            if (Environment.GetEnvironmentVariable("UNITY_TRACE") != null) Log(e.ToString());
            var trace = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0);
            if (trace != null && trace.Contains(" in ")) trace = trace.Substring(0, trace.IndexOf(" in "));
            Log("Error: " + e.GetType().Name + ": " + e.Message + (trace == null ? "" : " " + trace));
        }

        // Runs a callback of the game's, printing an exception as Unity does and going on.
        public static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static void Message(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            var r = Call(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            // Any message that returns an IEnumerator runs as a coroutine here, Update included;
            // Unity runs Start that way but reports an Update written as a coroutine as a script
            // error.
            if (r is IEnumerator e && b.gameObject.activeInHierarchy) StartCoroutine(b, e);
        }

        // ---- object bookkeeping ----
        internal static void Created(GameObject go)
        {
            if (buildingPrefab) { go.isPrefab = true; return; }
            objects.Add(go);
            AddRoot(go, null);
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (go.isPrefab) return;
            scene = scene ?? activeScene ?? EnsureScene();
            go.sceneData = scene;
            if (!scene.roots.Contains(go)) scene.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.sceneData != null) go.sceneData.roots.Remove(go);
        }

        internal static void ParentChanged(GameObject go) { }

        static SceneData EnsureScene()
        {
            if (activeScene == null) { activeScene = new SceneData { name = "Untitled", buildIndex = -1, loaded = true, handle = 1 }; scenes.Add(activeScene); }
            return activeScene;
        }

        // The root objects of every loaded scene, then of DontDestroyOnLoad, in order.
        public static IEnumerable<GameObject> Roots()
        {
            var list = scenes.Where(s => s.loaded).SelectMany(s => s.roots).ToList();
            if (dontDestroyScene != null) list.AddRange(dontDestroyScene.roots);
            return list.Where(g => !g.destroyed).ToList();
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // The engine's serializer never leaves a serialized field of a plain class, list or array
        // null: a new script starts with empty ones.
        internal static void FillSerialized(object o, int depth = 0)
        {
            if (o == null || depth > 7 || o.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (var f in Fields(o.GetType(), true))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t == typeof(string) || t.IsValueType) continue;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else { try { v = Activator.CreateInstance(t, true); } catch (MissingMethodException) { continue; } }
                    f.SetValue(o, v);
                }
                if (!(v is IEnumerable)) FillSerialized(v, depth + 1);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            FillSerialized(c);
            // A canvas at the top of the UI covers the screen, as an overlay canvas does: its
            // centre sits at the middle of the screen, so UI positions are screen pixels.
            if (c is UI.Canvas && !(c.transform.parent is RectTransform)) c.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            if (c.go.isPrefab || !(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (building) { builtBehaviours.Add(b); return; }
            if (c.go.activeInHierarchy) Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabledFlag && !b.onEnableCalled && b.gameObject.activeInHierarchy) { b.onEnableCalled = true; Message(b, "OnEnable"); }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (b.onEnableCalled) { b.onEnableCalled = false; Message(b, "OnDisable"); }
        }

        internal static void EnabledChanged(MonoBehaviour b, bool value)
        {
            if (b.go.isPrefab || building) return;
            if (!b.go.activeInHierarchy) return;
            if (value) Activate(b); else Deactivate(b);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var g in Hierarchy(c.go)) yield return g;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) return;
            if (go.isPrefab || building) { go.activeFlag = value; return; }
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (var g in Hierarchy(go).ToList())
            {
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) { if (g.activeInHierarchy) Activate(b); }
                    else { Deactivate(b); StopAllCoroutines(b); }
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null || go.isPrefab) return;
            // A child object's root is moved here; Unity only warns for a non-root object and
            // leaves it in its scene.
            go = go.transform.root.gameObject;
            if (dontDestroyScene == null) { dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true, handle = -1 }; }
            RemoveRoot(go);
            AddRoot(go, dontDestroyScene);
        }

        // ---- scenes ----
        internal static SceneData BuildScene(string name, int index, Action build)
        {
            var scene = new SceneData { name = name, buildIndex = index, handle = scenes.Count + 2 };
            scenes.Add(scene);
            var prevActive = activeScene;
            activeScene = scene;
            building = true;
            builtBehaviours.Clear();
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building = false; }
            activeScene = prevActive ?? scene;
            scene.loaded = true;
            var list = builtBehaviours.ToList();
            builtBehaviours.Clear();
            foreach (var go in scene.roots.ToList().SelectMany(Hierarchy).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    if (list.Contains(b) && go.activeInHierarchy) Activate(b);
            return scene;
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (var go in scene.roots.ToList()) DestroyNow(go);
            scene.loaded = false;
            scenes.Remove(scene);
            if (activeScene == scene) activeScene = scenes.FirstOrDefault(s => s.loaded);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.isPrefab) { go.destroyed = true; return; }
                var all = Hierarchy(go).ToList();
                foreach (var g in all)
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                        if (g.activeInHierarchy) Deactivate(b);
                foreach (var g in all)
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        StopAllCoroutines(b); CancelInvoke(b, null);
                        if (b.awoken) Message(b, "OnDestroy");
                    }
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour b) behaviours.Remove(b); }
                    objects.Remove(g);
                }
                var p = go.transform.parentTr;
                if (p != null) p.children.Remove(go.transform); else RemoveRoot(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole object here; Unity refuses to destroy
                // a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour b && !c.go.isPrefab)
                {
                    if (c.go.activeInHierarchy) Deactivate(b);
                    StopAllCoroutines(b); CancelInvoke(b, null);
                    if (b.awoken) Message(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<object, object>(), true);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            bool wasBuilding = building;
            var cloneRoot = CloneHierarchy(srcGo, map);
            cloneRoot.name = srcGo.name + "(Clone)";
            var t = cloneRoot.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldStays) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            else if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            var all = Hierarchy(cloneRoot).ToList();
            foreach (var g in all)
                foreach (var c in g.components)
                    CopyFields(srcComponent(map, c), c, map, false);
            if (buildingPrefab) return original is Component ? (Object)map[original] : cloneRoot;
            foreach (var g in all)
                foreach (var c in g.components.OfType<MonoBehaviour>())
                {
                    behaviours.Add(c);
                    if (wasBuilding) builtBehaviours.Add(c);
                }
            if (!wasBuilding)
                foreach (var g in all)
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                        if (g.activeInHierarchy) Activate(b);
            return original is Component ? (Object)map[original] : cloneRoot;
        }

        static Component srcComponent(Dictionary<object, object> map, Component clone)
        {
            foreach (var kv in map) if (ReferenceEquals(kv.Value, clone)) return (Component)kv.Key;
            return null;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.isPrefab = buildingPrefab;
            go.tag = src.tag; go.layer = src.layer; go.activeFlag = src.activeFlag; go.isStatic = src.isStatic;
            map[src] = go;
            var st = src.transform;
            var t = go.transform;
            if (st is RectTransform && !(t is RectTransform)) { var rt = new RectTransform(); go.SetTransform(rt); t = rt; }
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in st.children.ToList())
            {
                var cc = CloneHierarchy(ch.go, map);
                RemoveRoot(cc);
                cc.transform.parentTr = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type, bool all)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            bool engineType = type.Assembly == typeof(Engine).Assembly;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.DeclaringType == typeof(Component) || fi.DeclaringType == typeof(Transform) || fi.DeclaringType == typeof(MonoBehaviour) || fi.DeclaringType == typeof(Behaviour)) continue;
                    if (fi.IsNotSerialized) continue;
                    bool serialized = engineType || fi.DeclaringType.Assembly == typeof(Engine).Assembly || fi.IsPublic || fi.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || !Serializable(fi.FieldType)) continue;
                    list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array of arrays, or a list of lists, passes this check; Unity's serializer skips
            // such nested collections.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            // Any struct counts as serializable here; Unity serializes a custom struct only when
            // it is marked Serializable.
            return t.IsValueType || t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool shallowAssets)
        {
            if (src == null) return;
            foreach (var f in Fields(src.GetType(), true))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour sb && dst is Behaviour db) db.enabledFlag = sb.enabledFlag;
            if (src is Object so && dst is Object d && !(dst is Component)) d.name = so.name;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (!Serializable(t)) return v;
            object clone;
            try { clone = Activator.CreateInstance(t, true); } catch { return v; }
            foreach (var f in Fields(t, true)) f.SetValue(clone, CopyValue(f.GetValue(v), map));
            return clone;
        }

        // ---- coroutines ----
        internal sealed class CoroutineState
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int stepFrame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var cs = new CoroutineState { owner = b };
            cs.handle = new Coroutine { state = cs, routine = routine };
            cs.stack.Push(routine);
            coroutines.Add(cs);
            Step(cs);
            return cs.handle;
        }

        static void Finish(CoroutineState cs) { cs.handle.done = true; coroutines.Remove(cs); }

        static void Step(CoroutineState cs)
        {
            cs.stepFrame = frame;
            while (true)
            {
                if (cs.owner.destroyed) { Finish(cs); return; }
                var top = cs.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(cs); return; }
                if (cs.handle.done) return;
                if (!moved)
                {
                    cs.stack.Pop();
                    if (cs.stack.Count == 0) { Finish(cs); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { cs.stack.Push(nested); continue; }
                cs.wait = cur;
                if (cur is WaitForSeconds ws) cs.until = Time.time + ws.seconds;
                return;
            }
        }

        static bool Ready(CoroutineState cs, bool endOfFrame)
        {
            var w = cs.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (cs.stepFrame == frame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= cs.until;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is DG.Tweening.WaitForTween tw) return tw.t == null || !tw.t.active;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var cs in coroutines.ToList())
                if (!cs.handle.done && Ready(cs, endOfFrame)) Step(cs);
        }

        internal static void StopCoroutine(MonoBehaviour b, Coroutine c)
        {
            if (c == null) return;
            foreach (var cs in coroutines.Where(x => x.owner == b && x.handle == c).ToList()) Finish(cs);
        }
        internal static void StopCoroutine(MonoBehaviour b, IEnumerator e)
        {
            foreach (var cs in coroutines.Where(x => x.owner == b && x.handle.routine == e).ToList()) Finish(cs);
        }
        internal static void StopAllCoroutines(MonoBehaviour b)
        {
            foreach (var cs in coroutines.Where(x => x.owner == b).ToList()) Finish(cs);
        }

        // ---- invoke ----
        sealed class InvokeState { public MonoBehaviour owner; public string name; public float time, repeat; }

        internal static void Invoke(MonoBehaviour b, string name, float time, float repeat)
        {
            invokes.Add(new InvokeState { owner = b, name = name, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(i => i.owner == b && (name == null || i.name == name)); }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || Time.time < inv.time) continue;
                if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                var m = FindMethod(inv.owner.GetType(), inv.name);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called."); continue; }
                Call(inv.owner, m, null);
            }
        }

        // ---- the main thread: work posted to it, and task continuations started from a script,
        // run at the start of the next frame, as Unity's synchronization context does ----
        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();
            internal Thread thread;
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return !queued && Thread.CurrentThread == thread && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            internal void Drain(int max)
            {
                for (int i = 0; i < max; i++)
                {
                    Task t;
                    lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                    TryExecuteTask(t);
                }
            }
            internal int Count { get { lock (queue) return queue.Count; } }
            internal void Clear() { lock (queue) queue.Clear(); }
        }
        static readonly MainThreadScheduler main = new MainThreadScheduler();

        public static void Post(Action a) { Task.Factory.StartNew(() => Guard(a), CancellationToken.None, TaskCreationOptions.None, main); }

        // ---- the frame ----
        public static void Frame()
        {
            main.thread = Thread.CurrentThread;
            var t = new Task(FrameBody);
            t.RunSynchronously(main);
            if (t.Exception != null) LogException(t.Exception.InnerException);
        }

        // Sends a per-frame message to every started, active and enabled behaviour.
        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Message(b, message);
        }

        static void FrameBody()
        {
            frame++;
            Time.Advance(FrameTime);
            main.Drain(main.Count);
            Input.BeginFrame();
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && !b.started && b.isActiveAndEnabled) { b.started = true; Message(b, "Start"); }
            Physics.Step();
            EventSystems.EventSystem.Process();
            // FixedUpdate goes exactly once a frame here, after Physics.Step; Unity calls it zero
            // or more times a frame at the fixed timestep, ahead of its physics update.
            Broadcast("FixedUpdate");
            BeforeUpdate?.Invoke();
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            AI.NavMeshAgent.StepAll();
            DG.Tweening.DOTween.Step();
            Broadcast("LateUpdate");
            AfterUpdate?.Invoke();
            // OnGUI is sent once a frame; Unity calls it at least twice a frame, once for each GUI
            // event such as layout and repaint.
            Broadcast("OnGUI");
            RunCoroutines(true);
            // Pending destroys run after the end-of-frame coroutines; Unity destroys before
            // rendering, so there those coroutines already find the objects gone.
            foreach (var d in pendingDestroy.ToList())
                if (Time.time >= d.time) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            EndOfFrame?.Invoke();
            SceneManager.Process();
            Input.EndFrame();
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal Engine.CoroutineState state; internal IEnumerator routine; internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float start;
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; start = Time.realtimeSinceStartup; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < start + waitTime; } }
    }
}
