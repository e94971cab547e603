/*
 * Singleton that plays and mixes game audio by SoundType. Each type gets its own 2D AudioSource,
 * created on first use and routed to the MasterMixer group of the same name; music loops on the
 * Music source, while effects use PlayOneShot. Per-type volumes live in AudioVolumes, keyed by
 * enum name, and reach the mixer as decibels through an ease-out curve, while the master volume
 * drives AudioListener. Awake loads the catalogue that maps ids to clips, Start then restores
 * saved volumes from PlayerPrefs, and Save writes them back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Audio;
using XMLDATA.Serialize;

namespace WelbeVel.Audio
{
	public class ZenmerexAudioManager : Singleton<ZenmerexAudioManager>
	{
		[Serializable]
		public class AudioVolume
		{
			/// <summary>
			/// Name must equal both a SoundType name and an exposed mixer parameter, since it is
			/// used to find the entry and to set the mixer value.
			/// </summary>
			public string Name;
            public float Volume = 1f;
        }
        public const string FileName = "Audio";
        /// <summary>
        /// LoadAudioInfo reads FileName from this same Resources folder.
        /// </summary>
        public const string SavePath = "Assets/Resources/WelbeVel/";

		public AudioMixer MasterMixer;

        /// <summary>
        /// Filled lazily by GetAudioSources; a source destroyed elsewhere is recreated on its next
        /// request.
        /// </summary>
        private Dictionary<SoundType, AudioSource> AudioSources = new Dictionary<SoundType, AudioSource>();
        public List<AudioVolume> AudioVolumes = new List<AudioVolume>();

		[NonSerialized] private float masterVolumes = 1f;
        private AudioInfo AudioInfo;
        
		protected override void Awake()
		{
			base.Awake();
            AudioInfo = LoadAudioInfo();
		}

		protected void Start()
		{
            if (MasterMixer == null)
            {
                Debug.LogWarning("--------Unable To Load MasterMixer-----------");
                return;
            }

			Load();
		}

        public static AudioInfo LoadAudioInfo()
        {
            // A missing or wrongly typed asset gives null from the as cast, so an empty AudioInfo
            // is created and AudioInfo is never null.
            return Resources.Load($"WelbeVel/{FileName}") as AudioInfo ?? ScriptableObject.CreateInstance<AudioInfo>();
        }

        protected virtual AudioSource CreateAudioAudioSource(string name)
		{
			// The new object sits at the scene root, not under the manager, so OnDestroy destroys
			// these objects itself.
			GameObject audioObject = new GameObject(name + "_Audio");
			audioObject.transform.localPosition = Vector3.zero;

			var audioSource = audioObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.bypassEffects = true;
			audioSource.bypassReverbZones = true;
			audioSource.bypassListenerEffects = true;
			audioSource.spatialBlend = 0f;
			// Needs MasterMixer assigned and a group matching name; with no match, index 0 of the
			// empty array throws.
			audioSource.outputAudioMixerGroup = MasterMixer.FindMatchingGroups(name)[0];

			return audioSource;
		}

		protected void SetVolumeInMixer(string name, float volume)
        {
            // With these arguments EaseOut gives 1 - (v - 1)^4, lifting low settings, and Lerp
            // maps 0..1 to -80..0 dB. Example: 0.5 gives 0.9375, so -5 dB; 0.1 gives 0.3439, about
            // -52.5 dB; 0 gives -80 dB and 1 gives 0 dB.
            volume = EaseOut(volume, 0f, 1f, 1f);
            if (MasterMixer != null)
            {
                MasterMixer.SetFloat(name, Mathf.Lerp(-80f, 0f, volume));
            }
        }

        /// <summary>
        /// Quartic ease-out, b + c * (1 - (t/d - 1)^4), rising fast at first and flattening towards
        /// t = d.
        /// </summary>
        protected float EaseOut(float t, float b, float c, float d) { return -c * ((t = t / d - 1) * t * t * t - 1) + b; }

        protected void SetVolume(string name, float volume)
		{
            volume = Mathf.Clamp01(volume);

            // A name without an entry is ignored, so no mixer value is set for it.
            var info = AudioVolumes.Find(v => v.Name == name);
			if (info == null) return;

			info.Volume = volume;
			SetVolumeInMixer(info.Name, info.Volume);
		}

		protected void SetMasterVolume(float volume)
		{
			masterVolumes = volume;
			AudioListener.volume = volume;
		}

        public AudioMixerGroup GetAudioMixerGroup(SoundType soundType)
        {
            if (MasterMixer == null) return null;
            // Throws if the mixer has no group matching the type name.
            return MasterMixer.FindMatchingGroups(soundType.ToString())[0];
        }

		public float GetMasterVolume()
		{
			return masterVolumes;
		}

		public float GetVolume(SoundType soundType)
		{
            var info = AudioVolumes.Find(a => a.Name == soundType.ToString());
            // A type with no entry reports full volume.
            return info == null ? 1f : info.Volume;
		}

		public void SetVolume(SoundType soundType, float volume)
		{
			SetVolume(soundType.ToString(), volume);
		}

        public void PlayMusic(string id, float volume)
        {
            // The given volume overrides the one stored with the chosen setting; the overload
            // without it uses the stored volume.
            var audioSettings = GetAudioSettings(id, SoundType.Music);
            if (audioSettings.Count == 0) return;

            // Integer Random.Range excludes the max, so the index is 0..Count-1.
            int randomId = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayMusic(audioSettings[randomId].AudioClip, volume);
        }

        public void PlayMusic(string id)
        {
            var audioSettings = GetAudioSettings(id, SoundType.Music);
            if (audioSettings.Count == 0) return;

            int randomId = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayMusic(audioSettings[randomId]);
        }

        public void PlayMusic(SoundIdSettings audioSettings)
        {
            PlayMusic(audioSettings.AudioClip, audioSettings.volume);
        }

        public void PlayMusic(AudioClip clip, float volume = 1)
        {
            var audioSource = GetAudioSources(SoundType.Music);

            // If this clip is already playing, returns without restarting it and leaves the volume
            // unchanged; a stopped one plays again.
            if (audioSource.clip == clip && audioSource.isPlaying) return;

            audioSource.volume = volume;
            audioSource.clip = clip;
            audioSource.loop = true;

            audioSource.Play();
		}

        public void StopMusic()
        {
            var audioSource = GetAudioSources(SoundType.Music);
            audioSource.Stop();
        }

        public void StopAllSounds(bool ignoreMusic = false)
        {
            var sources = FindObjectsOfType<AudioSource>();
            // Asking for the music source creates it if none exists yet. FindObjectsOfType returns
            // sources on active objects, so this also stops those of other components.
            var music = GetAudioSources(SoundType.Music);
            foreach (var source in sources)
            {
                if (source == music && ignoreMusic)
                    continue;
                source.Stop();
            }
        }

		public void PlayRandomOneShot(AudioClip[] audioClip, float volume = 1, SoundType soundType = SoundType.FX)
		{
			// Needs a non-empty array: for an empty one, Random.Range(0, 0) returns 0 and the
			// index throws.
			int randomId = UnityEngine.Random.Range(0, audioClip.Length);
			PlayOneShot(audioClip[randomId], volume, soundType);
		}

        public void PlayOneShot(string id, SoundType soundType = SoundType.FX)
        {
            var audioSettings = GetAudioSettings(id, soundType);
            if (audioSettings.Count == 0) return;
            
            int randomId = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayOneShot(audioSettings[randomId], soundType);
        }

        public void PlayOneShot(SoundIdSettings audioSettings, SoundType soundType = SoundType.FX)
        {
            if (audioSettings == null || AudioSources == null)
            {
                return;
            }

            var audioSource = GetAudioSources(soundType);
            audioSource.PlayOneShot(audioSettings.AudioClip, audioSettings.volume);
        }

        public void PlayOneShot(SoundClipSettings soundClipSettings, SoundType soundType)
        {
            if (soundClipSettings == null || AudioSources == null)
            {
                return;
            }

            var audioSource = GetAudioSources(soundType);
            audioSource.PlayOneShot(soundClipSettings.AudioClip, soundClipSettings.volume);
        }

        public void PlayOneShot(AudioClip audioClip, float volume = 1, SoundType soundType = SoundType.FX, float pitch = 1)
		{
			if (audioClip == null || AudioSources == null)
			{
				return;
			}

			AudioSource audioSource = GetAudioSources(soundType);
			if (audioSource != null)
			{
				// The pitch stays on the shared per-type source, so later one-shots of that type
				// from the other overloads play at this pitch too.
				audioSource.pitch = pitch;
				audioSource.PlayOneShot(audioClip, volume);
			}
        }

        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType = SoundType.FX) => AudioInfo.GetAudioSettings(id, soundType);

        public AudioSource GetAudioSources(SoundType soundType)
		{
			AudioSource audioSource = null;
			if (AudioSources.ContainsKey(soundType))
			{
				audioSource = AudioSources[soundType];
				if (audioSource == null)
				{
					audioSource = CreateAudioAudioSource(soundType.ToString());
					AudioSources[soundType] = audioSource;
				}
                return audioSource;
			}

			audioSource = CreateAudioAudioSource(soundType.ToString());
			AudioSources.Add(soundType, audioSource);

			return audioSource;
		}

		protected virtual void OnDestroy()
		{
			if (AudioSources == null) return;
			foreach (var sources in AudioSources)
			{
				if (sources.Value != null)
				{
					Destroy(sources.Value.gameObject);
				}
			}
		}

		public virtual void Save()
		{
			PlayerPrefs.SetFloat("MasterVolumes", masterVolumes);
            // An empty list is not written, so the previously saved string is kept;
            // PlayerPrefs.Save then writes to disk at once.
            if (AudioVolumes.Count > 0)
                PlayerPrefs.SetString("AudioVolumes", SerializeToString.XmlSerializeToString(AudioVolumes));

            PlayerPrefs.Save();
		}

		public virtual void Load()
		{
			masterVolumes = PlayerPrefs.GetFloat("MasterVolumes", 1f);
			SetMasterVolume(masterVolumes);

            // A null result or an empty list falls back to one entry per SoundType at volume 1. A
            // saved list replaces the defaults whole, so a SoundType absent from it has no entry:
            // SetVolume ignores it and GetVolume reports 1.
            AudioVolumes = SerializeToString.XmlDeserializeFromString<List<AudioVolume>>(PlayerPrefs.GetString("AudioVolumes", string.Empty)) ?? CreateDefaultAudioVolumes();
            if (AudioVolumes.Count == 0)
            {
                AudioVolumes = CreateDefaultAudioVolumes();
            }

            // Each stored volume is pushed into the mixer; Start reaches this only with
            // MasterMixer assigned.
            foreach (var item in AudioVolumes)
            {
                SetVolumeInMixer(item.Name, item.Volume);
            }
		}

        protected virtual List<AudioVolume> CreateDefaultAudioVolumes()
        {
            List<AudioVolume> lst = new List<AudioVolume>();
            // One entry per enum name, each starting at the field default of 1.
            var sounds = Enum.GetNames(typeof(SoundType));
            for (int i = 0; i < sounds.Length; i++)
            {
                AudioVolume vol = new AudioVolume();
                vol.Name = sounds[i];

                lst.Add(vol);
            }

            return lst;
        }
    }
}
