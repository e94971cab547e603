/*
 * Daily-reward entry that rolls a random amount when rewards are generated. On claim it sends that
 * amount as cash icons from the given UI point, then runs callBack one second later through
 * DOTween.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public class MoneyReward : RewardBase
    {
        [SerializeField] protected Sprite _icon;
        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public int RewardPriority;

        [Header("Money Reward"), SerializeField, TermsPopup]
        protected string _name = "Daily Rewards/Daily Rewards Title";

        public override string Name => ScriptLocalization.Get(_name);
        public override Sprite Icon => _icon;
        public override float ImageScale => 0.6f;

        public override bool CanGenerateRewards() => true;

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // The Cash type makes FeedBackManager use the cash anchor and sprite; amounts over 20
            // are split across 20 icons, with the remainder credited at the end.
            FeedBackManager.spawnFeedback(new FeedBackInfo()
                .setType(FeedBackInfo.FeedBackType.Cash)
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

            DOVirtual.DelayedCall(1, new TweenCallback(callBack));
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            GeneratedRewardSaveData genData = new GeneratedRewardSaveData();
            genData.id = id;
            // Range excludes Max, so equal bounds always give Min.
            genData.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            // The stored priority is the amount times the configured weight, so larger rolls rank
            // higher.
            genData.RewardPriority = genData.ItemAmount * RewardPriority;

            return genData;
        }
    }
}
