/*
 * Ties each configured slider to a sound type's volume in ZenmerexAudioManager: values are read
 * when the panel is enabled, written as they change, and saved when it is disabled. A slider with
 * a preview clip plays it on change, no more often than its AudioClipDelay.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace WelbeVel.Audio.UI
{
	public class AudioSettingsUI : MonoBehaviour
	{
        [Serializable]
        public class AudioSlider
        {
            public SoundType SoundType;
            public Slider Slider;
            public float AudioClipDelay = 0.1f;
            public AudioClip AudioClip;
            /// <summary>
            /// Time.time of the last preview.
            /// </summary>
            [HideInInspector] public float time;
        }

        public AudioSlider[] AudioSliders;

        protected virtual void OnDisable()
        {
            ZenmerexAudioManager.Instance.Save();
        }

        protected virtual void OnEnable()
        {
            for (int i = 0; i < AudioSliders.Length; i++)
            {
                AudioSlider slider = AudioSliders[i];
                if (slider.Slider == null) continue;

                slider.Slider.value = ZenmerexAudioManager.Instance.GetVolume(slider.SoundType);

                // Copying i gives each listener its own index; a for-loop variable is shared by
                // all closures.
                var tempIndex = i;
                slider.Slider.onValueChanged.AddListener(v => OnValueChanged(v, tempIndex));
            }
        }

        protected virtual void OnValueChanged(float value, int index)
        {
            AudioSlider slider = AudioSliders[index];
            ZenmerexAudioManager.Instance.SetVolume(slider.SoundType, slider.Slider.value);

            // Example: with a 0.1 s delay and the last preview at 5.0 s, a change at 5.05 s plays
            // nothing, and one at 5.12 s plays the clip and moves time to 5.12.
            if (slider.AudioClip != null && slider.time + slider.AudioClipDelay < Time.time)
            {
                ZenmerexAudioManager.Instance.PlayOneShot(slider.AudioClip, soundType: slider.SoundType);
                slider.time = Time.time;
            }
        }
    }
}
