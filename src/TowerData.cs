/*
 * Holds one tower's settings as a ScriptableObject asset: type, level and price, multipliers for
 * damage, health and upgrade price, base combat stats, and per-level entries in UpgradeStats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TowerData : ScriptableObject
{
    //tower stats
    [Header("Tower stats")]
    public TowerType Type;
    public int Level;
    public int Price;
    [Header("Upgrade Mulitplier")]
    public float DamageMultiplier;
    public float HealthMultiplier;
    public float UpgradePriceMultiplier;
    [Header("Base stats")]
    public float Damage;
    public int Health;
    public float FireSpeed;
    public int Range;

    [Header("lvl stats")]
    public List<LevelStats> UpgradeStats = new List<LevelStats>();
}
