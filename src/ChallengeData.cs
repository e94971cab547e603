/*
 * Holds designer-set tuning values for daily challenges as a ScriptableObject asset. It sets how
 * many challenges and refreshes each day allows. It also gives minimum and maximum bounds for kill
 * counts, health, mission counts, menu and in-game upgrade counts, and reward amounts.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeData : ScriptableObject
    {

    [Header("Amount Of Challenges Per Day")]
    public int AmountOfChallengesPerDay = 6;
    public int AmountOrRefreshsPerDay = 3;

    [Header("Kill Challenge")]
    public int minAmountOfKills = 10;
    public int MaxAmountOfKills = 50;

    [Header("Mission Challenge")]
    public int minAmountOfHealth = 70;
    public int MaxAmountOfHealth = 100;

    [Header("Play Number Of Missions Challenge")]
    public int MinAmountOfMissions = 3;
    public int MaxAmountOfMissions = 6;

    [Header("Upgrade Challenge Menu")]
    public int MinAmountOfMenuUpgrades = 1;
    public int MaxAmountOfMenuUpgrades = 5;

    [Header("Upgrade Challenge InGame")]
    public int MinAmountOfInGameUpgrades = 1;
    public int MaxAmountOfInGameUpgrades = 5;

    [Header("Rewards")]
    public int MinRewardAmount = 30;
    public int MaxRewardAmount = 200;
}
