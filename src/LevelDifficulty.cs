/*
 * Derives per-level difficulty settings and currency rewards from designer-set minimum and maximum
 * ranges, and keeps one shared instance alive across scene loads. SetCurrentLevel stores the
 * level, scales every range by a single level multiplier into LevelData, then computes
 * RewardAmount. A reward comes from an endless formula based on waves spawned, or from the first
 * matching RewardInformation entry, halved for a level already completed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDifficulty : MonoBehaviour
{
	public static LevelDifficulty instance;

	public bool InEditor = false;

    [Header("CurrentLevel")]
	public int CurrentLevel = 0;
	public bool EndlessMode = false;

	[Header("Amount Of Levels")]
	public int LevelAmount = 0;

	[Header("Wave Amount")]
	public int MinimalWaves;
	public int MaximalWaves;

	[Header("InGame Currency Amount")]
	public int MinimalCurrency;
	public int MaximalCurrency;

	[Header("Start Weight")]
	public float MinimalStartWeight = 0;
	public float MaximalStartWeight = 0;

	[Header("Start Weight Increse")]
	public float MinimalStartWeightIncrese;
	public float MaximalStartWeightIncrese;

	[Header("Start Exponential Weight Increse")]
	public float MinimalStartExponentialWeightIncrese;
	public float MaximalStartExponentialWeightIncrese;

	[Header("Start Stats")]
	public float MinimalStartStat;
	public float MaximalStartStat;

	[Header("Start Stats Increse")]
	public float MinimalStartStatIncrese;
	public float MaximalStartStatIncrese;

	[Header("Currency Reward Endless")]
	public int MinimalReward;
	public int MaximalReward;

	[Header("Endless Currency Reward")]
	public int EndlessStartReward;
	public int EndlessRewardIncrese;
	public int EndlessRewardExponentional;


	[Header("End Data")]
	public int RewardAmount = 0;

	public LevelDifficultyInfo LevelData;

	[Header("Reward Data")]
	public List<RewardData> RewardInformation = new List<RewardData>();


	public void Awake()
    {
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

    public void Update()
    {
		if (Input.GetKeyDown(KeyCode.Alpha0))
        {
			RewardAmount = GetReward();
			CurrentLevel++;
		}
	}
	public void SetCurrentLevel(int level)
    {
		CurrentLevel = level;
		// CurrentLevel is stored first because both GetDifficultyData and GetReward read it.
		GetDifficultyData();
		RewardAmount = GetReward();
	}

	public void IsEndless(bool value)
	{
		EndlessMode = value;
		if (EndlessMode)
        {
			GetReward(true);
		}
	}

	public void GetDifficultyData()
    {
		// Percentage of the way through the levels plus a 10 point floor; with LevelAmount 20 and
		// CurrentLevel 5 it is 100/20*5+10 = 35, so each maximum is scaled by 0.35 and then
		// clamped to its range, and MaximalWaves 20 gives 7 waves.
		float levelMultiplier = (100f / LevelAmount) * CurrentLevel + 10;

		LevelData.WaveAmount = Mathf.RoundToInt(Mathf.Clamp(MaximalWaves * (levelMultiplier/ 100), MinimalWaves, MaximalWaves));

		LevelData.CurrencyAmount = Mathf.RoundToInt(Mathf.Clamp(MaximalCurrency * (levelMultiplier / 100), MinimalCurrency, MaximalCurrency));
		
		LevelData.StartWeight = Mathf.RoundToInt(Mathf.Clamp(MaximalStartWeight * (levelMultiplier / 100), MinimalStartWeight, MaximalStartWeight));
		LevelData.WeightIncrese = Mathf.Clamp(MaximalStartWeightIncrese * (levelMultiplier / 100), MinimalStartWeightIncrese, MaximalStartWeightIncrese);
		LevelData.ExponentialWeightIncrese = Mathf.Clamp(MaximalStartExponentialWeightIncrese * (levelMultiplier / 100), MinimalStartExponentialWeightIncrese, MaximalStartExponentialWeightIncrese);

		LevelData.StartStat = Mathf.Clamp(MaximalStartStat * (levelMultiplier / 100), MinimalStartStat, MaximalStartStat);
		LevelData.StatIncrese = Mathf.Clamp(MaximalStartStatIncrese * (levelMultiplier / 100), MinimalStartStatIncrese, MaximalStartStatIncrese);
	}

	public int GetReward(bool isEndless = false, int totalEndlessWavesSpawned = 1)
    {
		if (isEndless)
		{
			// Integer division makes the endless reward step up once every 5 waves, so 12 waves
			// gives repeat 2.
			int repeat = totalEndlessWavesSpawned / 5;
			// The last factor equals 1 + EndlessRewardExponentional/100; with start 100, increase
			// 10, repeat 2 and exponent 20 the reward is 100 + 10*2*1.2 = 124.
			RewardAmount = Mathf.RoundToInt(EndlessStartReward + EndlessRewardIncrese * repeat * (1 + 1 / (100f / EndlessRewardExponentional)));
			return RewardAmount;
		}
		int reward = 0;
		for (int i = 0; i < RewardInformation.Count; i++)
		{
			RewardData data = RewardInformation[i];

			// An override entry for this exact level returns at once and skips the completed-level
			// halving; an override for another level still falls through to the range check below.
			if (data.Override)
			{
				if (data.OverrideLevel == CurrentLevel)
				{
					reward = data.LevelReward;
					return data.LevelReward;
				}
			}




			// Entries are checked in list order and the first range holding the level wins; with
			// BaseReward 50, Multiplier 1.2 and level 5 in a range starting at 3, the reward is
			// 50*1.2^2 = 72.
			if (data.StartLevel <= CurrentLevel && data.Endlevel >= CurrentLevel)
			{
				float amountStartToCurrentLevel = CurrentLevel - data.StartLevel;
				reward = Mathf.RoundToInt(data.BaseReward * Mathf.Pow(data.Multiplier, amountStartToCurrentLevel));
				break;
			}
		}
		if (reward == 0)
        {
			Debug.LogError("No Reward for level: " + CurrentLevel);
        }
		// A level already marked completed in ZPlayerPrefs pays half by integer division, so 73
		// becomes 36.
		if (ZPlayerPrefs.GetInt("Level" + CurrentLevel + "Completed") == 0)
			return reward;
		else
			return Mathf.RoundToInt(reward / 2);
    }
}
