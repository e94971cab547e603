/*
 * Runs the daily prize wheel: a button press picks the winning slice, DOTween spins the wheel
 * through many full turns to land inside that slice, and the completion callback grants the
 * reward, consumes one spin, saves, and refreshes the counter and button. The spin count, save and
 * load come from SpinTheWheelBase, while this class owns the tweens, effects, audio and events
 * around a spin. Every tween here uses SetUpdate(true), so it runs on unscaled time and keeps
 * moving while Time.timeScale is zero. Disabling the component stops effects, kills tweens, saves
 * and reports the number of spins made since Awake.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// A wheel script to control a spin wheel
    /// This is the main daily spin wheel script
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class DailySpin : SpinTheWheelBase
    {
        [Header("Debug")]
        public bool DebugWheel;
        /// <summary>
        /// Index into WheelItems of the slice to land on; SpinWheel overwrites it with the
        /// generated item unless DebugWheel is set, in which case the inspector value is used.
        /// </summary>
        public int CurrentItem;

        [Header("Settings")]
        public Ease EaseType;
        public bool UseAnimationCurve;
        public AnimationCurve SpinCurve;
        public float duration;
        public Ease ScaleEase;

        /// <summary>
        /// Full turns subtracted from the stop angle so the wheel visibly spins before landing; 60
        /// turns add -21600 degrees.
        /// </summary>
        public int totalSpins = 60;
        [Space]
        public float StartScale = .9f;
        [Space]
        public float EndScale = 1.3f;
        public float StartScaleDelay; 
        public float EndScaleDelay;

        [Header("Objects")]
        public GameObject Wheel;
        public Image WheelImage;
        public Button SpinButton;
        public GameObject SpinEffect;
        public ShaderFx.WaveFx WaveFx;
        public Effects.TextShakeEffect TextShakeEffect;
        public Text SpinCounterText;

        [Header("Audio")]
        public AudioClip StartWheelSound;
        protected AudioSource audioSource;

        [Header("Unity Events")]
        public UnityEvent SpinWheelStarted;
        public UnityEvent SpinWheelComplete;

        /// <summary>
        /// Sets each wheel item's value to zero, then refreshes the counter text and button state
        /// from the current spin count.
        /// </summary>
        protected virtual void OnEnable()
        {
            int value = 0;
            // set values
            int length = WheelItems.Length;
            for (int i = 0; i < length; i++)
            {
                WheelItems[i].SetValue(value);
            }

            SpinChanged();
        }

        /// <summary>
        /// Reset runs first so a spin cut short by disabling stops animating and never reaches
        /// OnSpinWheelComplete; the completion event still fires, spins are saved, and an analytics
        /// event records spinCounter.
        /// </summary>
        protected virtual void OnDisable()
        {
            Reset();
            if (SpinWheelComplete != null)
            {
                SpinWheelComplete.Invoke();
            }

            SaveSpin();
            WelbeVel.Analytics.AnalyticsManager.CreateEvent("DailySpin",
                                                            "Spun " + spinCounter + " times in a row");
        }

        /// <summary>
        /// Tween handles kept so Reset can kill them; the spin tween and the settle tween both
        /// reuse index 0.
        /// </summary>
        protected Tween[] wheeltween = new Tween[5];
        /// <summary>
        /// Spins started since Awake, reported in the analytics event when the component is
        /// disabled.
        /// </summary>
        public int spinCounter;

        /// <summary>
        /// Degrees per slice; with 8 items each slice is 45 degrees.
        /// </summary>
        public float ItemAngle
        {
            get { return 360f / WheelItems.Length; }
        }

        protected override void Awake()
        {
            base.Awake();
            spinCounter = 0;
            if (SpinButton != null)
            {
                SpinButton.onClick.AddListener(SpinWheel);
            }
            audioSource = GetComponent<AudioSource>();
            audioSource.clip = StartWheelSound;

            if (Wheel != null)
            {
                Wheel.transform.localScale = Vector3.one * StartScale;
                // Random.Range with int arguments excludes the maximum, so the starting angle is a
                // whole number from 2 to 357 degrees.
                Wheel.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(2,358));
            }
            else
            {
                Debug.LogError("Wheel GameObject is missing");
            }

            if (SpinEffect != null)
            {
                SpinEffect.SetActive(false);
            }

            if (TextShakeEffect != null)
            {
                TextShakeEffect.gameObject.SetActive(false);
            }
        }

        protected override void SpinChanged()
        {
            base.SpinChanged();
            if (SpinCounterText != null)
            {
                SpinCounterText.text = SpinCount.ToString();
            }

            if (SpinButton != null)
            {
                SpinButton.interactable = SpinCount > 0;
            }
        }

        /// <summary>
        /// Consumes one spin and saves at once, including the spin count.
        /// </summary>
        protected override void ItemClaimed(int item)
        {
            _spinCount -= 1;
            _generateItem = -1; //  need to regenerate next item
            Save(true);
        }

        /// <summary>
        /// Button handler. The button stays non-interactable until SpinChanged re-enables it after
        /// the spin completes, which blocks a second spin while the tween runs.
        /// </summary>
        public virtual void SpinWheel()
        {
            if (!enabled)
            {
                return;
            }

            if (Wheel == null)
            {
                Debug.LogWarning("Wheel GameObject is missing");
                return;
            }

            // reset
            ResetAllItemEffects();

            if (SpinButton != null)
            {
                SpinButton.interactable = false;
            }

            if (!DebugWheel)
            {
                CurrentItem = GetGenerateItem();
            }

            // Lands at a random point inside the chosen slice: with 8 items and CurrentItem 3 this
            // is 135 plus up to 45 degrees, say 155; minus 60 turns it becomes -21445.
            float stopOn = (ItemAngle * CurrentItem) + UnityEngine.Random.Range(0, ItemAngle);
            // add the full spins
            stopOn -= 360 * totalSpins;

            // FastBeyond360 makes the tween travel the whole negative angle instead of the
            // shortest path, so all the extra turns are animated.
            PlaySpinEffect(stopOn);
            if (WaveFx != null)
            {
                // The wave effect's alpha fade is delayed two seconds into the spin.
                WaveFx.Fade(1, 100).SetUpdate(true);
                WaveFx.FadeAlpha(1, 5)
                    .SetDelay(2)
                    .SetUpdate(true);
            }

            audioSource.Play();
            if (SpinWheelStarted != null)
            {
                SpinWheelStarted.Invoke();
            }
            spinCounter++;
        }

        /// <summary>
        /// After a one-second delay, rotates the wheel over one second to the centre of the winning
        /// slice, for example 3 * 45 + 22.5 = 157.5 degrees with 8 items; RotateMode.Fast takes the
        /// shortest way because the landing angle already lies inside that slice.
        /// </summary>
        protected void TweenWheelToMidPoint()
        {
            float wheellAngle = (ItemAngle * CurrentItem) + (ItemAngle / 2);
            wheeltween[0] = Wheel.transform.DORotate(new Vector3(0, 0, wheellAngle),
                                                                                1, RotateMode.Fast);
            wheeltween[0].SetDelay(1);
            wheeltween[0].SetUpdate(true);
        }

        /// <summary>
        /// wheelAngle is the absolute target z rotation from SpinWheel; UseAnimationCurve picks
        /// SpinCurve instead of EaseType as the easing, and either way OnSpinWheelComplete runs
        /// when the tween ends.
        /// </summary>
        protected virtual void PlaySpinEffect(float wheelAngle)
        {
            if (UseAnimationCurve)
            {
                wheeltween[0] = Wheel.transform.DORotate(new Vector3(0, 0, wheelAngle),
                                                                              duration, RotateMode.FastBeyond360)
                                                                              .SetEase(SpinCurve)
                                                                              .OnComplete(OnSpinWheelComplete)
                                                                              .SetUpdate(true);
            }
            else
            {
                wheeltween[0] = Wheel.transform.DORotate(new Vector3(0, 0, wheelAngle),
                                                                              duration, RotateMode.FastBeyond360)
                                                                              .SetEase(EaseType)
                                                                              .OnComplete(OnSpinWheelComplete)
                                                                              .SetUpdate(true);
            }
        }

        /// <summary>
        /// Shows or hides SpinEffect; when active the wave effect grows, otherwise it shrinks,
        /// returns to its default background alpha and fades out after a second.
        /// </summary>
        protected virtual void OnSpinOverDriveEffect(bool active)
        {
            if (SpinEffect != null)
                SpinEffect.SetActive(active);

            if (active)
            {
                if (WaveFx != null)
                {
                    WaveFx.TweenScale(.2f, 1).SetUpdate(true);
                }
            }
            else
            {
                if (WaveFx != null)
                {
                    WaveFx.TweenScale(0, 2).SetUpdate(true);
                    WaveFx.Fade(WaveFx.DefaultBackground.a, 500).SetUpdate(true);
                    WaveFx.FadeAlpha(0, 2)
                        .SetDelay(1)
                        .SetUpdate(true);
                }
            }
        }

        /// <summary>
        /// Order matters: the reward is granted and the spin consumed before SpinWheelComplete
        /// listeners run, and SpinChanged runs after the count drops, so the button re-enables only
        /// if spins remain. The static OnSpinComplete fires last with this wheel.
        /// </summary>
        protected virtual void OnSpinWheelComplete()
        {
            WheelItems[CurrentItem].PlayWinningEffect();
            WheelItems[CurrentItem].GetReward();
            if (TextShakeEffect != null)
            {
                TextShakeEffect.gameObject.SetActive(true);
                TextShakeEffect.SetTextValue(WheelItems[CurrentItem].PopupMessage);
            }
            TweenWheelToMidPoint();

            ItemClaimed(CurrentItem);

            if (SpinWheelComplete != null)
            {
                SpinWheelComplete.Invoke();
            }

            Save(true);

            SpinChanged();

            if (OnSpinComplete != null)
            {
                OnSpinComplete.Invoke(this);
            }
        }

        /// <summary>
        /// Null entries in WheelItems are skipped.
        /// </summary>
        public void ResetAllItemEffects()
        {
            // reset all item effects
            foreach (WheelItemBase wheelItemBase in WheelItems)
            {
                if (wheelItemBase != null)
                {
                    wheelItemBase.ResetEffect();
                }
            }
        }

        /// <summary>
        /// Static, so a subscriber hears completions from every DailySpin instance.
        /// </summary>
        public static Action<DailySpin> OnSpinComplete;
        public int IAPspinBuyAmount;

        /// <summary>
        /// base.Save is called without an argument, so the base uses its own default; the spin
        /// count is written here only when doSaveSpin is true.
        /// </summary>
        protected override void Save(bool doSaveSpin = true)
        {
            base.Save();
            if (doSaveSpin)
            {
                SaveSpin();
            }
        }

        /// <summary>
        /// Like Save, the base load uses its own default and the spin count is read only when
        /// doLoadSpin is true.
        /// </summary>
        protected override void Load(bool doLoadSpin = true)
        {
            base.Load();
            if (doLoadSpin)
            {
                LoadSpin();
            }
        }

        /// <summary>
        /// Returns the wheel to idle; expects Wheel and WheelImage to be assigned.
        /// </summary>
        protected void Reset()
        {
            // hides all effects
            if (SpinEffect != null)
            {
                SpinEffect.SetActive(false);
            }

            if (TextShakeEffect != null)
            {
                TextShakeEffect.gameObject.SetActive(false);
            }

            if (audioSource != null)
            {
                audioSource.Stop();
            }

            ResetAllItemEffects();
            // reset wheel
            Wheel.transform.localScale = Vector3.one * StartScale;
            // Only scale and colour are restored; the rotation stays where the wheel stopped.
            WheelImage.color = Color.white;

            if (SpinButton != null)
            {
                SpinButton.interactable = SpinCount > 0;
            }

            if (WaveFx != null)
            {
                WaveFx.Reset();
            }

            // kill all tweens
            foreach (Tween tween in wheeltween)
            {
                // Killing a tween does not fire its OnComplete, so a spin interrupted here never
                // calls OnSpinWheelComplete.
                if (tween != null)
                    tween.Kill();
            }
        }
    }
}
