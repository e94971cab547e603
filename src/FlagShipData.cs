/*
 * Stores one flagship's type, level, base combat stats and a multiplier for each stat as a Unity
 * ScriptableObject asset.
 */
using UnityEngine;

[System.Serializable]
public class FlagShipData : ScriptableObject
{
    [Header("FlagShip Stats")]
    public SelectedFlagship Type;

    /// <summary>
    /// A new asset starts at level 1 with 10 damage and 100 health; the other stats and the
    /// multipliers start at zero.
    /// </summary>
    public int Level = 1;
    public int Damage = 10;
    public int Health = 100;
    public float AttackSpeed;
    public float MovementSpeed;

    public float DamageMultiplier;
    public float HealthMultiplier;
    public float AttackSpeedMultiplier;
    public float MovementSpeedMultiplier;

}
