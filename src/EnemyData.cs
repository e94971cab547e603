/*
 * Describes one enemy type as a ScriptableObject asset, holding its base attack speed, movement
 * speed, damage and health, a multiplier for each, a level and a currency reward.
 */
using UnityEngine;

[System.Serializable]
public class EnemyData : ScriptableObject
    {
        [Header("Enemy Stats")]
         public EnemyType Type;
         public float AttackSpeed;
         public float MovementSpeed;

         public float DamageMultiplier;
         public float HealthMultiplier;
         public float AttackSpeedMultiplier;
         public float MovementSpeedMultiplier;

        public int Level=1;
         public int CurrencyReward= 10;
         public int Damage = 10;
         public int Health = 100;
    }
