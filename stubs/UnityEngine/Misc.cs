// Stand-in for the Unity engine's services: Debug (printed as it happens), Time (game time follows
// timeScale), Application, Screen, PlayerPrefs (kept in a file), JsonUtility, Resources and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Reflection;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Log(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color), float d = 0) { }
    }

    public static class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;
        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100."); scale = value; }
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * scale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0; frameCount = 0; scale = 1f; }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool quitting;
        public static event Action quittingEvent;
        /// <summary>
        /// These values are fixed: the platform is always a Linux player, never the editor, and
        /// always playing.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string identifier { get; set; } = "com.game.navaltd";
        /// <summary>
        /// The URL is only logged, not opened as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
        // Quitting sends OnApplicationQuit, then tears every scene down as the player does.
        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            foreach (var b in Engine.behaviours.ToList()) if (!b.destroyed) Engine.Message(b, "OnApplicationQuit");
            quittingEvent?.Invoke();
            foreach (var go in Engine.LiveObjects().Where(g => g.transform.parentTr == null).ToList()) Engine.DestroyNow(go);
            PlayerPrefs.Save();
            Engine.Log("Application.Quit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults that callers may set. Unity's Screen.width and height are read-only and
        /// follow the actual display.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    // PlayerPrefs live in a file (UNITY_PLAYERPREFS, else playerprefs.json in the working folder)
    // and are written on Save and when the application quits.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        public static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.json"; } }
        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, JsonElement>();
                if (File.Exists(FilePath))
                    data = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? data;
                return data;
            }
        }
        public static void Reload() { data = null; }
        static void Set(string key, object v) { Data[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteAll() { Data.Clear(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    // Public fields and [SerializeField] fields to and from JSON, as the engine's serializer does.
    public static class JsonUtility
    {
        // Only an object is written or read at the top level: a list, array or primitive writes "{}".
        static bool IsObject(Type t) { return !(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(System.Collections.IList).IsAssignableFrom(t)); }
        public static string ToJson(object obj) { return obj == null ? "" : IsObject(obj.GetType()) ? ToNode(obj).ToJsonString() : "{}"; }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (!IsObject(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var node = JsonNode.Parse(json);
            if (!(node is JsonObject)) throw new ArgumentException("JSON must represent an object type.");
            return FromNode(node, type);
        }

        /// <summary>
        /// Nested objects are written whatever their type, and a null one is written as null. Unity
        /// only serializes fields whose class or struct is marked [Serializable], and it writes an
        /// empty instance in place of null.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
        }
        static JsonNode ToNode(object v)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
            if (t.IsPrimitive || v is string) return JsonSerializer.SerializeToNode(v, t);
            if (v is System.Collections.IList list)
            {
                var a = new JsonArray();
                foreach (var e in list) a.Add(ToNode(e));
                return a;
            }
            var o = new JsonObject();
            foreach (var f in Fields(t)) o[f.Name] = ToNode(f.GetValue(v));
            return o;
        }
        static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return null;
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<int>());
            if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
            if (t.IsArray)
            {
                var a = n.AsArray();
                var arr = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(FromNode(a[i], t.GetElementType()), i);
                return arr;
            }
            if (typeof(System.Collections.IList).IsAssignableFrom(t))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var e in n.AsArray()) list.Add(FromNode(e, t.GetGenericArguments()[0]));
                return list;
            }
            var obj = Activator.CreateInstance(t, true);
            Fill(n.AsObject(), obj);
            return obj;
        }
        static void Fill(JsonObject o, object obj)
        {
            foreach (var f in Fields(obj.GetType()))
                if (o.TryGetPropertyValue(f.Name, out var n)) f.SetValue(obj, FromNode(n, f.FieldType));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { assets[path] = asset; }
        /// <summary>
        /// Only assets put in with Register are found. Unity loads from Resources folders in the
        /// build.
        /// </summary>
        public static Object Load(string path) { return assets.TryGetValue(path, out var o) ? o : null; }
        /// <summary>
        /// Unloads nothing and returns an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}

namespace UnityEngine.Serialization
{
    // The scripts name this namespace in their usings.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
