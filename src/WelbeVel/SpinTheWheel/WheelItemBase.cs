/*
 * A wheel slice whose prize is Amount plus the bonus passed to SetValue. The same sum is shown in
 * AmountText, built into PopupMessage and credited on GetReward. The optional WinningEffect object
 * is switched on and off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// One slice of the wheel: an amount of cash or gold, drawn with weight Chance.
    /// </summary>
    public class WheelItemBase : MonoBehaviour
    {
        public FeedBackInfo.FeedBackType RewardType = FeedBackInfo.FeedBackType.Cash;
        public int Amount;
        public int Chance = 1;
        public Text AmountText;
        public GameObject WinningEffect;

        /// <summary>
        /// 0 until SetValue is called; for example, Amount 100 and SetValue(50) show 150, pop up
        /// +150 and credit 150.
        /// </summary>
        protected int _value;

        public string PopupMessage
        {
            get { return "+" + (Amount + _value); }
        }

        public void SetValue(int value)
        {
            _value = value;
            if (AmountText != null)
            {
                AmountText.text = (Amount + _value).ToString();
            }
        }

        public void PlayWinningEffect()
        {
            if (WinningEffect != null)
            {
                WinningEffect.SetActive(true);
            }
        }

        public void ResetEffect()
        {
            if (WinningEffect != null)
            {
                WinningEffect.SetActive(false);
            }
        }

        public void GetReward()
        {
            FeedBackInfo.Credit(RewardType, Amount + _value);
            // Saved after crediting, so the stored account includes the prize.
            Account.instance.SaveData();
        }
    }
}
