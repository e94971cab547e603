// Stand-in for the Unity engine's sound (AudioSource, AudioClip, UnityEngine.Audio's mixer): it
// plays nothing; a source reports playing for its clip's length and the mixer keeps its values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Settable here, one second by default; Unity's length is read-only, from the clip's data.
        /// </summary>
        public float length = 1f;
    }

    public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, playOnAwake = true, bypassEffects, bypassReverbZones, bypassListenerEffects;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float playingUntil = -1f;
        public AudioClip lastPlayed;
        public void Play() { if (clip == null) return; lastPlayed = clip; playingUntil = Time.unscaledTime + clip.length; }
        public void Stop() { playingUntil = -1f; }
        public bool isPlaying { get { return playingUntil >= 0 && (loop || Time.unscaledTime < playingUntil); } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) lastPlayed = c; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { public AudioMixer audioMixer; }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted; Unity returns false for a parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
        public AudioMixerGroup[] Groups = new AudioMixerGroup[0];
        public AudioMixerGroup[] FindMatchingGroups(string path) { return System.Array.FindAll(Groups, g => g.name.Contains(path)); }
    }
}
