// Stand-in for the Unity engine's rendering, animation, particles and sound: components that hold
// their values and draw or play nothing (AudioSource keeps isPlaying for its clip's length).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Always returns a new shader carrying the given name, where Unity returns null for a name it
    /// cannot find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m.shader; color = m.color; name = m.name; foreach (var kv in m.props) props[kv.Key] = kv.Value; }
        public Color color = Color.white;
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
        public Material[] materials { get { return material == null ? new Material[0] : new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        /// <summary>
        /// The box is centred on the position and sized by the world scale, whatever the mesh or
        /// rotation, where Unity's bounds enclose the rendered geometry in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string lastState;
        public void SetTrigger(string n) { parameters[n] = true; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public void Play(string state, int layer = -1, float normalizedTime = 0f) { lastState = state; }
        public void StopPlayback() { }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Interpolates linearly between neighbouring keys, where Unity shapes each segment with
        /// the keys' tangents.
        /// </summary>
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
        [Serializable] public struct MinMaxCurve { public float constant; public MinMaxCurve(float c) { constant = c; } public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); } }
        public MinMaxCurve lifetime = 1;
        public float duration = 1;
        public bool loop, playOnAwake = true;
        bool playing;
        float playStart, stopTime = -1;
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { playing = false; stopTime = -1; }
        public bool isPlaying { get { return playing && (loop || Time.time < playStart + duration); } }
        public bool IsAlive() { return isPlaying || (stopTime >= 0 || playing) && Time.time < (stopTime >= 0 ? stopTime : playStart + duration) + lifetime.constant; }
        public void Play() { playing = true; playStart = Time.time; stopTime = -1; }
        public void Stop() { if (playing) stopTime = Math.Min(Time.time, loop ? Time.time : playStart + duration); playing = false; }
    }
}
