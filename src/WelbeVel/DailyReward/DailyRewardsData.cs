/*
 * Draws a day's rewards from the reward kinds that can currently generate, with each pick equally
 * likely and set to Locked, and routes a claim back to the kind whose id matches the saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.DailyReward
{
    /// <summary>
    /// The rewards a daily set is drawn from, found again by their id.
    /// </summary>
    public class DailyRewardsData : ScriptableObject
    {
        public List<RewardBase> RandomRewards = new List<RewardBase>();

        public GeneratedRewardSaveData[] GenerateRewards(int day, int count)
        {
            // Null entries and kinds whose CanGenerateRewards is false are skipped; when count is
            // positive, at least one kind must remain.
            List<RewardBase> usable = RandomRewards.FindAll(r => r != null && r.CanGenerateRewards());
            GeneratedRewardSaveData[] rewards = new GeneratedRewardSaveData[count];
            for (int i = 0; i < count; i++)
            {
                rewards[i] = usable[UnityEngine.Random.Range(0, usable.Count)].GenerateRewards();
                rewards[i].State = RewardState.Locked;
            }
            return rewards;
        }

        public RewardBase GetReward(GeneratedRewardSaveData data)
        {
            return RandomRewards.Find(r => r.id == data.id);
        }

        public void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // The saved State is marked Collected before the kind pays out.
            data.State = RewardState.Collected;
            GetReward(data).ClaimReward(data, UIWorldPos, callBack);
        }
    }
}
