/*
 * Serializable per-level settings: wave count, currency amount, and start values with increases
 * for weight and stat.
 */
using UnityEngine;

[System.Serializable]
public class LevelDifficultyInfo
{
    public int WaveAmount;
    public int CurrencyAmount;

    public float StartWeight;
    public float WeightIncrese;
    public float ExponentialWeightIncrese;
    public float StartStat;
    public float StatIncrese;
}
