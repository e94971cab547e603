/*
 * Defines the saved form of a rolled daily reward and the abstract kind that rolls and pays it.
 * The display helpers default to the kind's fixed Name and Icon and to the saved ItemAmount as
 * text, and subclasses can override them per saved reward.
 */
using System;
using UnityEngine;

namespace WelbeVel.DailyReward
{
    public enum RewardState
    {
        None,
        Locked,
        UnLocked,
        Collected
    }

    [Serializable]
    public class GeneratedRewardSaveData
    {
        /// <summary>
        /// Links saved data back to its RewardBase through GetReward's id match.
        /// </summary>
        public int id;
        public int ItemAmount;
        public int RewardPriority;
        public RewardState State;
    }

    /// <summary>
    /// A kind of daily reward: it rolls an amount into GeneratedRewardSaveData and pays it out on
    /// claim.
    /// </summary>
    public abstract class RewardBase : ScriptableObject
    {
        public int id;

        public abstract string Name { get; }
        public abstract Sprite Icon { get; }
        public abstract float ImageScale { get; }

        public abstract bool CanGenerateRewards();
        public abstract GeneratedRewardSaveData GenerateRewards();
        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack);

        public virtual Sprite GetIcon(GeneratedRewardSaveData data) { return Icon; }
        public virtual string GetItemAmount(GeneratedRewardSaveData data) { return data.ItemAmount.ToString(); }
        public virtual string GetName(GeneratedRewardSaveData data) { return Name; }
    }
}
