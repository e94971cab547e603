/*
 * Declares plain data holders that Unity can serialize. AbilityData is an asset with base stats
 * for an Ability type and one multiplier per stat. The small classes hold integer levels, counts
 * and bought values, plus audio settings. None of them has behaviour: other code reads and writes
 * their fields, and the field initializers are the values a new instance starts with.
 */
using UnityEngine;

[System.Serializable]
public class AbilityData : ScriptableObject
{
    [Header("Enemy Stats")]
    public Ability Type;
    public float RadiusOfEffect;
    public int Level = 1;
    public int Health;
    public float AttackSpeed;
    public float MovementSpeed;
    public int Damage = 10;


    public float DamageMultiplier;
    public float HealthMultiplier;
    public float AttackSpeedMultiplier;
    public float MovementSpeedMultiplier;
    public float RadiusMultiplier;
}

[System.Serializable]
public class TowerLevels
{
    public int WallLevel = 0;
    public int DocksLevel = 0;
    public int GunTowerLevel = 0;
    public int RocketTowerLevel = 0;
    public int ArtilleryTowerLevel = 0;

}

[System.Serializable]
public class Abilitys
{
    public int ArtilleryAmount = 0;
    public int MineAmount = 0;
    public int SupportShipAmount = 0;

    public int ArtilleryLevel = 1;
    public int MineLevel = 1;
    public int SupportShipsLevel = 1;
}

[System.Serializable]
public class FlagShipLevels
{
    public int SubmarineLevel = 0;
    public int AirshipLevel = 0;
    public int PirateShipLevel = 0;
}

[System.Serializable]
public class HQBought
{
    public int HiryuBought = 1;
    public int EnterpriseBought = 0;
    public int LexingtonBought = 0;
}

[System.Serializable]
public class AudioValues
{
    /// <summary>
    /// The slider fields start halfway at 0.5, while the two plain volume fields have no
    /// initializer and start at 0.
    /// </summary>
    public float MusicVolumeSlider = 0.5f;
    public float SFXVolumeSlider = 0.5f;
    public float MusicVolume;
    public float SFXVolume;
}
