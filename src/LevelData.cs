/*
 * Holds one level's settings as a ScriptableObject asset: a scene name, rewards, mission text,
 * wave count and timing, and its wave definitions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData : ScriptableObject
{
    [Header("Level")]
    public int LevelNum;
    public string LevelSceneName;
    public int CurrencyReward;
    public int IAPCurrencyReward;
    public string MissionName;
    public string MissionInfo;

    public int AmountOfWaves;

    public float TimeUnitillForcedStart = 30;

    [Header("Waves")]
    public float difficultyMultiplier = 1;      //default 

    /// <summary>
    /// Starts as an empty list, so a new asset never has a null Waves.
    /// </summary>
    public List<WaveData> Waves = new List<WaveData>();

}
