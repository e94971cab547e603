/*
 * Keeps one audio controller alive across scene loads, restores saved volumes at Start, applies
 * them, and plays clips. At Start it reads the account's stored levels, sets them to 0.8 on first
 * run, copies them to the sliders and applies them through SetSfxLevel and SetMusicLevel. Each
 * setter turns a 0–1 level into mixer decibels with a quartic ease-out, saves the settings and
 * passes the level to ZenmerexAudio. PlayOneShot plays each clip on one lazily created 2D
 * AudioSource per SoundType, routed to the mixer group that has the same name. PlayUISound finds a
 * clip by its UISounds key.
 */
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

[System.Serializable]
public class SoundClipsUI
{
    public UISounds Type;
    public AudioClip Clip;
}

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first Awake and read by other scripts, for example Turrets.Fire.
    /// </summary>
    public static AudioManager instance;

    public AudioMixer MasterMixer;

    public Slider MusicSlider;
    public Slider SFXSlider;
    /// <summary>
    /// When false, both setters do nothing at all: no mixer change, no save and no forwarding.
    /// </summary>
    public bool SetAudioLevels = true;

    public List<SoundClipsUI> UIclips = new List<SoundClipsUI>();

    /// <summary>
    /// Cache filled on demand by GetAudioSources; an entry whose source has been destroyed is
    /// replaced there.
    /// </summary>
    private Dictionary<SoundType, AudioSource> AudioSources = new Dictionary<SoundType, AudioSource>();

    private AudioValues Avalues;

    private ZenmerexAudioManager ZenmerexAudio;

    public void Awake()
    {
        // Unity's bool conversion treats a destroyed instance as absent, so a new copy can take
        // over after the old one is gone.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Start()
    {
        ZenmerexAudio = ZenmerexAudioManager.Instance;
        // The cached values also give PlayOneShot its per-type volume.
        Avalues = Account.instance.audioValues;

        // A stored 0 on this flag counts as a first run, and the defaults below are written once,
        // before the flag is set to 1.
        if (ZPlayerPrefs.GetInt("MusicInitilizedFistTime") == 0)
        {
            Avalues.SFXVolume = 0.8f;
            Avalues.MusicVolume = 0.8f;
            Avalues.MusicVolumeSlider = 0.8f;
            Avalues.SFXVolumeSlider = 0.8f;

            ZPlayerPrefs.SetInt("MusicInitilizedFistTime", 1);
        }

        // The sliders are set before the two setters run, because the setters read the slider
        // value when a slider is assigned.
        if (MusicSlider != null)
        {
            MusicSlider.value = Avalues.MusicVolumeSlider;
        }
        if (SFXSlider != null)
        {
            SFXSlider.value = Avalues.SFXVolumeSlider;
        }

        SetSfxLevel(Avalues.SFXVolume);
        SetMusicLevel(Avalues.MusicVolume);
    }

    public void SetSfxLevel(float sfxlvl)
    {
        if (SetAudioLevels)
        {
            // The stored slider value comes from the slider itself when one is assigned, else from
            // sfxlvl.
            Account.instance.audioValues.SFXVolumeSlider = Mathf.Clamp(SFXSlider != null ? SFXSlider.value : sfxlvl, 0, 1);
            Account.instance.audioValues.SFXVolume = sfxlvl;

            // The eased level is 1-(1-t)^4, mapped onto -80..0 dB. For example, 0.5 gives 0.9375
            // and -5 dB, 0.8 gives 0.9984 and about -0.13 dB, and 0 gives -80 dB.
            MasterMixer.SetFloat("sfxVol", Mathf.Lerp(-80, 0, EaseOut(sfxlvl, 0, 1, 1)));
            Account.instance.SaveAudioSettings();

            // ZenmerexAudio is null when its Instance was null at Start, and then only the mixer
            // is changed.
            if (ZenmerexAudio != null)
            {
                ZenmerexAudio.SetVolume(SoundType.FX, sfxlvl);
                ZenmerexAudio.SetVolume(SoundType.UI, sfxlvl);
            }

        }
    }

    public void SetMusicLevel(float musiclvl)
    {
        if (SetAudioLevels)
        {
            Account.instance.audioValues.MusicVolumeSlider = Mathf.Clamp(MusicSlider != null ? MusicSlider.value : musiclvl, 0, 1);
            Account.instance.audioValues.MusicVolume = musiclvl;

            MasterMixer.SetFloat("musicVol", Mathf.Lerp(-80, 0, EaseOut(musiclvl, 0, 1, 1)));
            Account.instance.SaveAudioSettings();

            if (ZenmerexAudio != null)
            {
                ZenmerexAudio.SetVolume(SoundType.Music, musiclvl);
            }

        }
    }

    /// <summary>
    /// Quartic ease-out, b + c*(1-(t/d-1)^4), which reuses t as the shifted value inside the
    /// expression. With b=0, c=1 and d=1 it rises quickly near 0 and flattens near 1.
    /// </summary>
    protected float EaseOut(float t, float b, float c, float d)
    {
        return -c * ((t = t / d - 1) * t * t * t - 1) + b;

    }

    /// <summary>
    /// Returns the cached source for soundType. It creates and stores a new one when the key is
    /// missing or when the stored source has been destroyed.
    /// </summary>
    public AudioSource GetAudioSources(SoundType soundType)
    {
        AudioSource aud = null;

        if (AudioSources.ContainsKey(soundType))
        {
            aud = AudioSources[soundType];

            // Unity's == null is true for a destroyed object. That happens to these sources on a
            // scene load, because CreateAudioAudioSource does not make them persistent.
            if (aud == null)
            {
                aud = CreateAudioAudioSource(soundType.ToString());
                AudioSources[soundType] = aud;
            }

            return aud;
        }

        aud = CreateAudioAudioSource(soundType.ToString());
        AudioSources.Add(soundType, aud);

        return aud;
    }

    /// <summary>
    /// Builds a GameObject named "&lt;type&gt;_Audio" at the scene root with a 2D, effect-bypassing
    /// AudioSource that does not play on awake. It routes output to the first mixer group whose
    /// path matches the type name; if no group matches, the [0] index throws.
    /// </summary>
    protected virtual AudioSource CreateAudioAudioSource(string name)
    {
        GameObject go = new GameObject(name + "_Audio");
        go.transform.localPosition = Vector3.zero;

        AudioSource aud = go.AddComponent<AudioSource>();
        aud.playOnAwake = false;
        aud.bypassEffects = true;
        aud.bypassReverbZones = true;
        aud.bypassListenerEffects = true;
        aud.spatialBlend = 0;
        aud.outputAudioMixerGroup = MasterMixer.FindMatchingGroups(name)[0];

        return aud;
    }

    public void PlayOneShot(AudioClip clip, SoundType soundType = SoundType.FX)
    {
        // Only FX and Music get a slider volume here; any other SoundType plays at volume 0. The
        // mixer group level set by the setters applies on top of this volume.
        float vol = 0;

        if (soundType == SoundType.FX)
        {
            vol = Avalues.SFXVolumeSlider;
        }
        else if (soundType == SoundType.Music)
        {
            vol = Avalues.MusicVolumeSlider;
        }

        if (clip == null)
        {
            return;
        }

        AudioSource aud = GetAudioSources(soundType);

        aud.PlayOneShot(clip, vol);
    }

    public void PlayUISound(UISounds sound)
    {
        // Linear search in list order: the first matching entry plays, and an unmatched sound
        // plays nothing.
        for (int i = 0; i < UIclips.Count; i++)
        {
            if (sound == UIclips[i].Type)
            {
                PlayOneShot(UIclips[i].Clip, SoundType.FX);
                return;
            }
        }
    }
}
