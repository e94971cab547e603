/*
 * Plays one clip from a list each time the object is enabled, after an optional delay and with
 * optional random pitch and volume, and can deactivate the object once the clip has had time to
 * finish. Awake routes the AudioSource, through ZenmerexAudioManager, to the mixer group that
 * matches SoundType.
 */
using System;
using UnityEngine;

namespace WelbeVel.Audio
{
	[RequireComponent(typeof(AudioSource))]
	public class PlaySoundOnEnable : MonoBehaviour
	{
		public SoundType SoundType;
        public PlayType PlayType;
        [Space]
        public float Delay = 0.0f;
		public bool DisableOnComplete;
        [Space]
        public MinMax RandomPitch;
        public MinMax RandomVolume;

        [Space]
        public AudioClip[] AudioClips;
        protected AudioSource _audioSource;
        /// <summary>
        /// Index of the next InOrder clip. It persists across enables, so the sequence continues
        /// rather than restarting.
        /// </summary>
        protected int _orderCount;

        protected virtual void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            _audioSource.outputAudioMixerGroup = ZenmerexAudioManager.Instance.GetAudioMixerGroup(SoundType);
        }

        protected virtual void OnEnable()
        {
            // A delay of exactly 0 plays during OnEnable; any other value schedules PlaySound with
            // Invoke, which counts scaled time.
            if (Delay == 0f)
            {
                PlaySound();
            }
            else
                Invoke(nameof(PlaySound), Delay);
        }

        protected virtual void PlaySound()
        {
            if (AudioClips.Length == 0) return;

            AudioClip clip = null;

            switch (PlayType)
            {
                case PlayType.Off:
                    break;
                case PlayType.InOrder:
                    // Mathf.Repeat wraps the index: with 3 clips, successive plays use 0, 1, 2, 0.
                    clip = AudioClips[_orderCount];
                    _orderCount = (int)Mathf.Repeat(_orderCount + 1, AudioClips.Length);
                    break;
                case PlayType.Random:
                    // Random.value can return 1, which would give index Length; Min clamps it, so
                    // 4 clips and a value of 1 give 4, clamped to 3.
                    var randomId = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * AudioClips.Length), AudioClips.Length - 1);
                    clip = AudioClips[randomId];
                    break;
                default:
                    break;
            }

            if(RandomPitch.Enable) _audioSource.pitch = UnityEngine.Random.Range(RandomPitch.Min, RandomPitch.Max);
            if(RandomVolume.Enable) _audioSource.volume = UnityEngine.Random.Range(RandomVolume.Min, RandomVolume.Max);

            // PlayType Off picks no clip, so nothing plays and the object is deactivated at once.
            if (clip != null) _audioSource.PlayOneShot(clip);

            // Deactivation waits clip.length seconds of scaled time.
            if (DisableOnComplete)
            {
                Invoke(nameof(OnComplete), clip != null ? clip.length : 0);
            }
        }

        protected virtual void OnComplete()
        {
            gameObject.SetActive(false);
        }
    }
}
