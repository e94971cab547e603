// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's registered builders, are
// found by name ignoring case, and load Single or Additive, at once or async with progress, and unload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int framesLeft;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after the operation has finished is never called here, where Unity calls
        /// such a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
        internal static AsyncOperation Done() { var a = new AsyncOperation(); a.Finish(); return a; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Offers only name, handle and isLoaded, while Unity's Scene also has buildIndex, path and
    /// IsValid.
    /// </summary>
    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name { get { return data == null ? null : data.name; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        const int LoadFrames = 10;
        static readonly List<(string name, Action build)> registry = new List<(string, Action)>();
        static readonly List<(AsyncOperation op, int index, LoadSceneMode mode, SceneData unload)> queue = new List<(AsyncOperation, int, LoadSceneMode, SceneData)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        // Host side: a scene is a builder that makes its objects; its build index is its place here.
        public static void Register(string name, Action build) { registry.Add((name, build)); }
        public static void ClearRegistry() { registry.Clear(); }
        internal static void ResetState() { queue.Clear(); }

        public static int sceneCount { get { return Engine.scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
        public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.FirstOrDefault(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase))); }

        static int IndexOf(string name) { return registry.FindIndex(r => string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase)); }

        static bool Missing(int index, string name)
        {
            if (index >= 0 && index < registry.Count) return false;
            Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
            return true;
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { if (!Missing(IndexOf(name), name)) LoadScene(IndexOf(name), mode); }
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (Missing(index, null)) return;
            queue.Add((new AsyncOperation { framesLeft = 0 }, index, mode, null));
        }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { return Missing(IndexOf(name), name) ? null : LoadSceneAsync(IndexOf(name), mode); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (Missing(index, null)) return null;
            var op = new AsyncOperation { framesLeft = LoadFrames };
            queue.Add((op, index, mode, null));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded) throw new ArgumentException("Scene to unload is invalid");
            if (Engine.scenes.Count(s => s.loaded) < 2)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + " is not supported. Use SceneManager.LoadScene() to switch to another scene.");
                return null;
            }
            var op = new AsyncOperation { framesLeft = 1 };
            queue.Add((op, -1, LoadSceneMode.Additive, scene.data));
            return op;
        }

        // At the end of each frame the queued operations load together in the background and are
        // activated in order, all that are ready; a load is ready when its frames have passed and
        // activation is allowed (held at 0.9 until then).
        internal static void Process()
        {
            while (queue.Count > 0 && queue[0].op.framesLeft == 0 && queue[0].op.allowSceneActivation)
            {
                var (op, index, mode, unload) = queue[0];
                queue.RemoveAt(0);
                if (unload != null)
                {
                    Engine.UnloadScene(unload);
                    op.Finish();
                    sceneUnloaded?.Invoke(new Scene(unload));
                    continue;
                }
                if (mode == LoadSceneMode.Single)
                    foreach (var s in Engine.scenes.ToList()) Engine.UnloadScene(s);
                var (name, build) = registry[index];
                var data = Engine.BuildScene(name, index, build);
                if (mode == LoadSceneMode.Single) { Engine.activeScene = data; Time.levelLoadTime = Time.time; }
                op.Finish();
                sceneLoaded?.Invoke(new Scene(data), mode);
            }
            foreach (var (op, _, _, _) in queue)
            {
                if (op.framesLeft > 0) op.framesLeft--;
                op.progress = Math.Min(0.9f, 0.9f * (LoadFrames - op.framesLeft) / LoadFrames);
            }
        }
    }
}
