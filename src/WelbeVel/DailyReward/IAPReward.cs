/*
 * Daily-reward entry that rolls a random amount, and a priority scaled by it, when rewards are
 * generated. On claim it schedules callBack one second later through DOTween.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward {
    public class IAPReward : RewardBase {
        [SerializeField] protected Sprite _icon;
        [Header("Amount")]
        public MinMaxInt AmountMinMax;
        public int RewardPriority;

        [Header("Tank Reward"), SerializeField, TermsPopup]
        protected string _name = "Daily Rewards/Daily Rewards Title";

        public override string Name => ScriptLocalization.Get(_name);
        public override Sprite Icon => _icon;
        public override float ImageScale => 0.6f;

        public override bool CanGenerateRewards() => true;

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack) {
            Debug.LogError("Redo this");

            DOVirtual.DelayedCall(1, new TweenCallback(callBack));
        }

        public override GeneratedRewardSaveData GenerateRewards() {
            GeneratedRewardSaveData genData = new GeneratedRewardSaveData();
            genData.id = id;
            // Max is exclusive for Unity's int Random.Range, so the roll lies between Min and Max
            // − 1.
            genData.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min, AmountMinMax.Max);
            // Priority grows with the rolled amount: amount 10 with RewardPriority 3 gives 30.
            genData.RewardPriority = genData.ItemAmount * RewardPriority;

            return genData;
        }
    }
}
