using System;
using UnityEngine;

/// <summary>
/// بيانات مهمة اليوم اللي بنخزنها
/// </summary>
[System.Serializable]
public class DailyMissionData
{
    /// <summary>
    /// Renaming these public fields drops their values from earlier saved records.
    /// </summary>
    public string MissionName;
    public int MissionNum;
    public bool MissionCompleted;
}
