/*
 * Defines a daily-reward entry whose generated data holds a random amount and a priority, and
 * whose claim plays gold icons from the given UI point. The caller's callBack runs after a fixed
 * one-second delay through DOTween, independent of the icons.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// Rolls a gold amount and plays gold icons on claim; each icon credits its share of gold.
    /// </summary>
    public class GoldReward : RewardBase
    {
        [SerializeField] protected Sprite _icon;
        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public int RewardPriority;

        [Header("Gold Reward"), SerializeField, TermsPopup]
        protected string _name = "Daily Rewards/Daily Rewards Title";

        public override string Name => ScriptLocalization.Get(_name);
        public override Sprite Icon => _icon;
        public override float ImageScale => 0.6f;

        public override bool CanGenerateRewards() => true;

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // Spread 0 starts every icon at UIWorldPos; LimitAmount 20 caps the icons, so 95 gold
            // becomes 20 icons of 4 plus 15 credited after the last one.
            FeedBackManager.spawnFeedback(new FeedBackInfo()
                .setType(FeedBackInfo.FeedBackType.Gold)
                .setStartPosition(UIWorldPos)
                .setSpeed(800)
                .setAmount((ulong) data.ItemAmount)
                .setCurveLeft()
                .setCurveOffsetX(5)
                .setCurveOffsetY(3)
                .setSpread(0)
                .setLimitFeedback(true)
                .setLimitAmount(20)
                .setTimeBetweenDeploy(0.1f));

            // Fires one second after claiming; with 20 icons 0.1 s apart, the last icon spawns at
            // about 1.9 s.
            DOVirtual.DelayedCall(1, new TweenCallback(callBack));
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData genData = new GeneratedRewardSaveData();
            genData.id = id;
            // Unity's int Random.Range excludes Max, so Min 50 and Max 100 yield 50 to 99, and
            // equal bounds return Min.
            genData.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            // Example: amount 73 with RewardPriority 2 gives a priority of 146.
            genData.RewardPriority = genData.ItemAmount * RewardPriority;

            return genData;
        }
    }
}
