// Stand-in for the Unity engine's rendering, animation, particles and sound: components that hold
// their values and draw or play nothing (AudioSource keeps isPlaying for its clip's length).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect;
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r }; }
    }
    public class Mesh : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m.shader; color = m.color; name = m.name; foreach (var kv in m.props) props[kv.Key] = kv.Value; }
        public Color color = Color.white;
        public Texture mainTexture;
        public void SetColor(string n, Color c) { if (n == "_Color") color = c; props[n] = c; }
        public Color GetColor(string n) { return n == "_Color" ? color : props.TryGetValue(n, out var v) ? (Color)v : Color.clear; }
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) { return props.TryGetValue(n, out var v) ? (float)v : 0f; }
        public void SetTexture(string n, Texture t) { props[n] = t; }
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material instance;
        public Material material
        {
            get { if (instance == null && sharedMaterial != null) instance = new Material(sharedMaterial); return instance; }
            set { instance = value; sharedMaterial = value; }
        }
        public Material[] sharedMaterials { get { return sharedMaterial == null ? new Material[0] : new[] { sharedMaterial }; } set { sharedMaterial = value.Length > 0 ? value[0] : null; } }
        public Material[] materials { get { return material == null ? new Material[0] : new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float startWidth, endWidth, widthMultiplier = 1;
        public Color startColor, endColor;
        public bool useWorldSpace = true;
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public void SetPosition(int i, Vector3 p) { points[i] = p; }
        public Vector3 GetPosition(int i) { return points[i]; }
        public void SetPositions(Vector3[] p) { points = (Vector3[])p.Clone(); }
    }
    public class TrailRenderer : Renderer { public float time = 5; public bool emitting = true; public void Clear() { } }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1, range = 10, spotAngle = 30; public LightType type = LightType.Point; }

    public class RuntimeAnimatorController : Object { }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public string lastState;
        public void SetTrigger(string n) { parameters[n] = true; }
        public void ResetTrigger(string n) { parameters.Remove(n); }
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) { return parameters.TryGetValue(n, out var v) && (bool)v; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public float GetFloat(string n) { return parameters.TryGetValue(n, out var v) ? (float)v : 0f; }
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) { return parameters.TryGetValue(n, out var v) ? (int)v : 0; }
        public void Play(string state, int layer = -1, float normalizedTime = 0f) { lastState = state; }
        public void StopPlayback() { }
        public void Rebind() { }
    }
    public class AnimationClip : Object { public float length = 1; }
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string n) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[keys.Length - 1].value;
        }
    }
    [Serializable] public struct Keyframe { public float time, value; public Keyframe(float t, float v) { time = t; value = v; } }

    // Plays on enable when playOnAwake; it is playing for its duration (always while looping) and
    // alive until its particles' lifetime has also passed, in game time.
    public class ParticleSystem : MonoBehaviour
    {
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve startLifetime { get { return ps.lifetime; } set { ps.lifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public float duration { get { return ps.duration; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public float simulationSpeed { get { return ps.simulationSpeed; } set { ps.simulationSpeed = value; } }
        }
        public struct EmissionModule { internal ParticleSystem ps; public bool enabled { get { return ps.emitting; } set { ps.emitting = value; } } public MinMaxCurve rateOverTime { get; set; } }
        [Serializable] public struct MinMaxCurve { public float constant; public MinMaxCurve(float c) { constant = c; } public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); } }
        [Serializable] public struct MinMaxGradient { public Color color; public MinMaxGradient(Color c) { color = c; } public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); } }
        public MinMaxCurve lifetime = 1, startSpeed = 1, startSize = 1;
        public MinMaxGradient startColor = Color.white;
        public float duration = 1, simulationSpeed = 1;
        public bool loop, playOnAwake = true, emitting = true;
        bool playing;
        float playStart, stopTime = -1;
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { playing = false; stopTime = -1; }
        public MainModule main { get { return new MainModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public bool isPlaying { get { return playing && (loop || Time.time < playStart + duration); } }
        public bool isStopped { get { return !IsAlive(); } }
        public bool IsAlive() { return isPlaying || (stopTime >= 0 || playing) && Time.time < (stopTime >= 0 ? stopTime : playStart + duration) + lifetime.constant; }
        public bool IsAlive(bool withChildren) { return IsAlive(); }
        public void Play() { playing = true; playStart = Time.time; stopTime = -1; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { if (playing) stopTime = Math.Min(Time.time, loop ? Time.time : playStart + duration); playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }
}
