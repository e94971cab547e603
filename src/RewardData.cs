/*
 * Holds reward settings for a range of levels, with an optional single-level override; it is
 * serializable so Unity can edit and save it.
 */
using UnityEngine;

[System.Serializable]
public class RewardData
{
    #region PublicVariables
    public int StartLevel,Endlevel;
    public float BaseReward;
    public float Multiplier;
    [Header("Override for level")]
    public bool Override;
    public int OverrideLevel;
    public int LevelReward;
    #endregion
}
