/*
 * Drives one daily-reward slot. Setstate maps a RewardState to one of three shown objects, to an
 * Animator state, and to whether the claim button and cross are visible. Clicks from every
 * assigned UIButton reach OnButtonClick. That method acts only in the UnLocked state and only when
 * OnClick is set, playing a glow tween and the Claim trigger before invoking OnClick. Callers fill
 * the text, icon and day through the setters, and set ButtonIndex and UnlockDelay before calling
 * Setstate, which reads both.
 */
using DG.Tweening;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardCollectButton : MonoBehaviour
    {
        [Header("No Animation")]
        public GameObject close;
        public GameObject open;
        public GameObject done;

        [Header("Text")]
        public Text CollectedText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text DayText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image Glow;
        public Image[] Icons;
        public Image Cross;

        [Header("Button")]
        public WelbeVel.UI.UIButton[] Buttons;
        public GameObject ClaimButton;

        [Header("Animtion")]
        public Animator Animator;

        public Action OnClick;

        public float UnlockDelay { get; set; }

        /// <summary>
        /// OnDisable resets this to None, so the first Setstate after re-enabling always runs, even
        /// for the state shown before.
        /// </summary>
        public RewardState _currentState;
        public RewardState CurrentState
        {
            get { return _currentState; }
        }

        public int ButtonIndex { get; set; }

        protected Tween _animTween;
        protected Tween _glowTween;

        private bool Check()
        {
            // All three state objects must be assigned; otherwise Close, Open and Done leave every
            // object untouched.
            if (close == null || open == null || done == null)
                return false;
            return true;
        }

        private void Change(RewardState state)
        {
            // Values without a case here, such as None, change nothing.
            switch (state)
            {
                case RewardState.Locked:
                    Close();
                    break;
                case RewardState.UnLocked:
                    Open();
                    break;
                case RewardState.Collected:
                    Done();
                    break;
            }
        }

        private void Close()
        {
            if (Check() == false) return;
            close.SetActive(true);
            open.SetActive(false);
            done.SetActive(false);
        }

        private void Open()
        {
            if (Check() == false) return;
            close.SetActive(false);
            open.SetActive(true);
            done.SetActive(false);
        }

        private void Done()
        {
            if (Check() == false) return;
            close.SetActive(false);
            open.SetActive(false);
            done.SetActive(true);
        }

        protected virtual void OnEnable()
        {
            if(Glow != null)
                Glow.gameObject.SetActive(false);

            foreach (var btn in Buttons)
            {
                if (btn != null)
                {
                    // Listeners added here are removed in OnDisable, so repeated enable and
                    // disable cycles do not stack click handlers.
                    btn.onClick.AddListener(OnButtonClick);
                }
            }
        }

        protected virtual void OnDisable()
        {
            foreach (var btn in Buttons)
            {
                if (btn != null)
                {
                    btn.onClick.RemoveListener(OnButtonClick);
                }
            }
            _currentState = RewardState.None;
        }

        public void Setstate(RewardState state)
        {
            // Repeating the current state is a no-op and does not restart any animation.
            if (_currentState == state)
            {
                return;
            }

            Change(state);
            
            if (_animTween != null)
                _animTween.Kill();

            Animator.StopPlayback();

            switch (state)
            {
                case RewardState.Locked:
                    Animator.Play("LockedButtonAnim", -1, 0);
                    break;
                case RewardState.UnLocked:
                    Animator.Play("LockedButtonAnim", -1, 0);
                    // An unlocked slot first shows the locked animation, then switches to "Unlock"
                    // after UnlockDelay seconds. SetUpdate(true) runs the delay on unscaled time,
                    // so it still fires while Time.timeScale is 0.
                    DOVirtual.DelayedCall(UnlockDelay, () =>
                    {
                        Animator.Play("Unlock", -1, 0);
                    }).SetUpdate(true);
                    break;
                case RewardState.Collected:
                    Animator.Play("CollectedButtonAnim", -1, 0f);
                    break;
            }

            // The offset grows by 0.2 per slot, so index 0 gets 0 and index 3 gets 0.6.
            Animator.SetFloat("AnimOffset", ButtonIndex * 0.2f);

            if (ClaimButton != null)
                ClaimButton.SetActive(state == RewardState.UnLocked);
            if (Cross != null)
                Cross.gameObject.SetActive(state == RewardState.Collected);

            // Stored only after the visuals are applied; the early return above compares against
            // this value.
            _currentState = state;
        }

        public void PlayGlowEffect()
        {
            if (Glow == null)
                return;

            if (_glowTween != null)
                _glowTween.Kill();

            Glow.gameObject.SetActive(true);
            // Alpha is reset to 0 so each call restarts the pulse from transparent.
            Glow.color = new Color(1, 1, 1, 0);

            // Fades to 0.7 in 0.1 seconds, then to 0 in 0.75 seconds, and hides the glow. The
            // second tween replaces _glowTween, so a new call can kill whichever stage is running.
            // Both stages use unscaled time.
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(
                () =>
                {
                    _glowTween = Glow.DOFade(0, 0.75f).OnComplete(
                    () =>
                    {
                        Glow.gameObject.SetActive(false);
                    }).SetUpdate(true);
                });
        }

        public void SetItemAmountText(string value)
        {
            if (ItemAmountText != null)
                ItemAmountText.text = value;
        }

        public void SetName(string value)
        {
            if (ItemNameText != null)
                ItemNameText.text = value;
        }

        public void SetIcon(Sprite icon, float scale = 1f)
        {
            // Each non-null icon image gets the same sprite.
            foreach (var img in Icons)
            {
                if (img != null)
                    img.sprite = icon;
            }
        }

        public void SetDay(int value)
        {
            // Joins the localized "Daily Rewards/Day Button" term, a space and the number, so day
            // 5 becomes the translated word followed by " 5".
            if (DayText != null)
                DayText.text = ScriptLocalization.Get("Daily Rewards/Day Button") + " " + value;
        }

        protected void OnButtonClick()
        {
            // The state is not changed here, so it stays UnLocked until Setstate is called again.
            if (CurrentState == RewardState.UnLocked)
            {
                if (OnClick != null)
                {
                    PlayGlowEffect();
                    Animator.SetTrigger("Claim");
                    OnClick.Invoke();
                }
            }
        }
    }
}
