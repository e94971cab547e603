/*
 * Generates a daily set of challenges, each with a random type, a random target and a reward
 * scaled by that target, and keeps the set in ZPlayerPrefs as XML. On Start, Initialize compares
 * the stored date with today's date from ProtectedTime. The same calendar date reloads the saved
 * container. A different date, no saved set, or ForceNewData builds a new set. Building fills
 * Container and then stores the set flag, the date and the container together, which is what the
 * next load reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XMLDATA.Serialize;

[Serializable]
public class ChallengeInformation
{
    public ChallengesTypes Type;
    public bool Completed;
    public int RewardAmount;
    public int CurrentAmount;
    public int TargetAmount;
}

[Serializable]
public class ChallengeContainer
{
    public List<ChallengeInformation> Challenges = new List<ChallengeInformation>();
}

public class ChallengeAndAchievementManager : MonoBehaviour
{
    public bool ForceNewData = false;
    public ChallengeData Data;
    public ChallengeContainer Container;

    /// <summary>
    /// today is read once in Initialize and is the date saved with a newly built set.
    /// </summary>
    private DateTime today;
    private DateTime lastDate;

    public void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        today = WelbeVel.TimeTools.ProtectedTime.GetUTCTime();

        if (ForceNewData)
        {
            CreateNewChallenges();
        }
        else
        {
            if (ZPlayerPrefs.GetInt("ChallengesSet", 0, true) == 1)
            {
                lastDate = SerializeToString.XmlDeserializeFromString<DateTime>(ZPlayerPrefs.GetString("ChallengesLastDate"));

                // Only the .Date parts are compared, so any time on the same UTC day reuses the
                // saved set.
                if (today.Date == lastDate.Date)
                {
                    LoadCreatedChallenges();
                }
                else
                {
                    CreateNewChallenges();
                }
            }
            else
            {
                CreateNewChallenges();
            }
        }
    }

    private void CreateNewChallenges()
    {
        // Challenges are appended to Container.Challenges without clearing it first, so any
        // entries already there count toward the type limit and stay in the list.
        for (int i = 0; i < Data.AmountOfChallengesPerDay; i++)
        {
            ChallengeInformation tempChallenge = new ChallengeInformation();

            // The int Random.Range excludes its upper bound, so the draw is one of the enum values
            // 0 to 4.
            tempChallenge.Type = (ChallengesTypes)UnityEngine.Random.Range(0, 5);
            int amountChallengesTypeCount = 0;

            for (int j = 0; j < Container.Challenges.Count; j++)
            {
                if (Container.Challenges[j].Type == tempChallenge.Type)
                {
                    amountChallengesTypeCount++;

                    // A third challenge of one type is not allowed. Finding two existing ones
                    // empties the list and restarts the whole generation, and the return ends this
                    // call so only the restarted call finishes and saves.
                    if (amountChallengesTypeCount == 2)
                    {
                        Container.Challenges.Clear();
                        CreateNewChallenges();
                        return;
                    }
                }
            }

            Container.Challenges.Add(tempChallenge);
        }

        // Targets and rewards are set in a second pass over the finished list, so entries thrown
        // away by a restart never get one.
        for (int i = 0; i < Container.Challenges.Count; i++)
        {
            int percentage = 0;

            switch (Container.Challenges[i].Type)
            {
                case ChallengesTypes.KillChallenge:

                    // Adding 1 lets MaxAmountOfKills itself be drawn. The other cases follow the
                    // same pattern with their own min and max fields.
                    Container.Challenges[i].TargetAmount = UnityEngine.Random.Range(Data.minAmountOfKills, Data.MaxAmountOfKills + 1);
                    // Multiplying before dividing keeps the share whole: MaxAmountOfKills 30 and a
                    // target of 30 give 100 percent.
                    percentage = 100 * Container.Challenges[i].TargetAmount / Data.MaxAmountOfKills;
                    // MaxRewardAmount 250 at 90 percent gives 225, then clamped to the min and max
                    // reward.
                    Container.Challenges[i].RewardAmount = Mathf.Clamp(Data.MaxRewardAmount * percentage / 100, Data.MinRewardAmount, Data.MaxRewardAmount);

                    break;
                case ChallengesTypes.MissionChallenge:

                    // Mission challenges take their target from the health range fields.
                    Container.Challenges[i].TargetAmount = UnityEngine.Random.Range(Data.minAmountOfHealth, Data.MaxAmountOfHealth + 1);
                    percentage = 100 * Container.Challenges[i].TargetAmount / Data.MaxAmountOfHealth;
                    Container.Challenges[i].RewardAmount = Mathf.Clamp(Data.MaxRewardAmount * percentage / 100, Data.MinRewardAmount, Data.MaxRewardAmount);

                    break;
                case ChallengesTypes.PlayNumberOfMissionsChallenge:

                    Container.Challenges[i].TargetAmount = UnityEngine.Random.Range(Data.MinAmountOfMissions, Data.MaxAmountOfMissions + 1);
                    percentage = 100 * Container.Challenges[i].TargetAmount / Data.MaxAmountOfMissions;
                    Container.Challenges[i].RewardAmount = Mathf.Clamp(Data.MaxRewardAmount * percentage / 100, Data.MinRewardAmount, Data.MaxRewardAmount);

                    break;
                case ChallengesTypes.UpgradeChallangeMenu:

                    Container.Challenges[i].TargetAmount = UnityEngine.Random.Range(Data.MinAmountOfMenuUpgrades, Data.MaxAmountOfMenuUpgrades + 1);
                    percentage = 100 * Container.Challenges[i].TargetAmount / Data.MaxAmountOfMenuUpgrades;
                    Container.Challenges[i].RewardAmount = Mathf.Clamp(Data.MaxRewardAmount * percentage / 100, Data.MinRewardAmount, Data.MaxRewardAmount);

                    break;
                case ChallengesTypes.UpgradeChallengeInGame:

                    Container.Challenges[i].TargetAmount = UnityEngine.Random.Range(Data.MinAmountOfInGameUpgrades, Data.MaxAmountOfInGameUpgrades + 1);
                    percentage = 100 * Container.Challenges[i].TargetAmount / Data.MaxAmountOfInGameUpgrades;
                    Container.Challenges[i].RewardAmount = Mathf.Clamp(Data.MaxRewardAmount * percentage / 100, Data.MinRewardAmount, Data.MaxRewardAmount);

                    break;
                default:
                    break;
            }
        }

        // The flag, date and container are written together, because Initialize takes the flag to
        // mean the other two keys hold data.
        ZPlayerPrefs.SetInt("ChallengesSet", 1);
        ZPlayerPrefs.SetString("ChallengesLastDate", SerializeToString.XmlSerializeToString(today));
        ZPlayerPrefs.SetString("ChallengesData", SerializeToString.XmlSerializeToString(Container));
    }

    private void LoadCreatedChallenges()
    {
        // Replaces the Container set in the Inspector with the saved one.
        Container = SerializeToString.XmlDeserializeFromString<ChallengeContainer>(ZPlayerPrefs.GetString("ChallengesData"));
    }
}
