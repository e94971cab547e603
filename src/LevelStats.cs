/*
 * Plain serializable holder for a level's damage, health, fire speed and range.
 */
using UnityEngine;

[System.Serializable]
public class LevelStats
{
    public float LevelDamage;
    public int LevelHealth;
    public float LevelFireSpeed;
    public float LevelRange;
}
