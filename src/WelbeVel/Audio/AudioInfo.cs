/*
 * Holds the audio data types: a play mode, an optional min/max range, clip settings with a volume,
 * and those settings tagged with an id and a SoundType. AudioInfo lists such entries and looks
 * them up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio
{
    public enum PlayType
    {
        Off,
        InOrder,
        Random
    }

    [Serializable]
    public struct MinMax
    {
        public bool Enable;
        public float Min;
        public float Max;
    }

    [Serializable]
    public class SoundClipSettings
    {
        public AudioClip AudioClip;
        public float volume = 1f;
    }

    [Serializable]
    public class SoundIdSettings : SoundClipSettings
    {
        public string Id;
        public SoundType SoundType;
    }

    /// <summary>
    /// The game's sounds by id and type, loaded from Resources as WelbeVel/Audio.
    /// </summary>
    public class AudioInfo : ScriptableObject
    {
        public List<SoundIdSettings> Sounds = new List<SoundIdSettings>();

        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType)
        {
            // Both id and type must match; FindAll gives a new list, which is empty when none
            // match.
            return Sounds.FindAll(s => s.Id == id && s.SoundType == soundType);
        }
    }
}
