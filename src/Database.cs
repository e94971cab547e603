/*
 * Acts as one persistent lookup for game content assigned in the inspector: level maps, data
 * assets for levels, towers, enemies, abilities and flagships, and prefabs for projectiles,
 * effects, abilities and flagships. The first instance survives scene loads and later copies
 * destroy themselves. Each getter scans its list in order and returns the first match, or logs an
 * error and returns null, so callers must handle a null result.
 */
using System.Collections.Generic;
using UnityEngine;

public class Database : MonoBehaviour
    {
        public static Database instance;

        public List<GameObject> LevelMaps = new List<GameObject>();
        public List<LevelData> levelData = new List<LevelData>();
        public List<TowerData> towerData = new List<TowerData>();
        public List<EnemyData> enemyData = new List<EnemyData>();
        public List<AbilityData> abilityData = new List<AbilityData>();
        public List<FlagShipData> FlagShipData = new List<FlagShipData>();
        public List<GameObject> Projectiles = new List<GameObject>();
        public List<GameObject> ParticleEffects =new List<GameObject>();
        public List<GameObject> Abilities= new List<GameObject>();
        public List<GameObject> FlagShips= new List<GameObject>();
        public List<string> LevelNames = new List<string>();

        public void Awake()
        {
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public GameObject GetLevelMap(int num)
        {
            // Level numbers here are 1-based: with three maps, num 3 reads index 2, and num 4
            // fails the count check and falls through to the error.
            if (LevelMaps.Count >= num && LevelMaps[num-1] != null)     
                return LevelMaps[num-1];

            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }
        public LevelData GetlevelData(int num)
        {
            for (int i = 0; i < levelData.Count; i++)
            {
                // Matches the LevelNum stored in each asset rather than list position, so the list
                // can be in any order; with duplicate numbers the first one wins.
                if (levelData[i].LevelNum==num)
                return levelData[i];
            }

            Debug.LogError("Level " + num +" Does not exist in the Database");
            return null;
        }
        public TowerData GetTowerData(string name)
        {
            for (int i = 0; i < towerData.Count; i++)
            {
                // The Type enum is compared by its name text, so the caller's string must match
                // the enum member's spelling exactly.
                if (towerData[i].Type.ToString() == name)
                    return towerData[i];
            }

            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }
        public EnemyData GetEnemyData(string name)
        {
            for (int i = 0; i < enemyData.Count; i++)
            {
                if (enemyData[i].Type.ToString() == name)
                    return enemyData[i];
            }

            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }
        public AbilityData GetAbilityData(string name)
        {
            for (int i = 0; i < abilityData.Count; i++)
            {
                if (abilityData[i].Type.ToString() == name)
                    return abilityData[i];
            }

            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }
        public FlagShipData GetFlagShipData(SelectedFlagship name)
        {
            for (int i = 0; i < FlagShipData.Count; i++)
            {
                // Unlike the string lookups, this compares the enum value directly.
                if (FlagShipData[i].Type ==name)
                    return FlagShipData[i];
            }

            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }

        public GameObject GetProjectile(ProjectileType type)
        {
            for (int i = 0; i < Projectiles.Count; i++)
            {
                // Prefabs are matched by GameObject name, so each projectile prefab must be named
                // exactly as its ProjectileType member.
                if (Projectiles[i].name==type.ToString())
                    return Projectiles[i];
            }
            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }

    public GameObject GetFX(FX type)
    {
        for (int i = 0; i < ParticleEffects.Count; i++)
        {
            // Matches the Type of the FXeffect component that each effect prefab carries.
            if (ParticleEffects[i].GetComponent<FXeffect>().Type==type)
                return ParticleEffects[i];
        }
        Debug.LogError(name + " Does not exist in the Database");
        return null;
    }
    public GameObject GetAbility(Ability type)
    {
            for (int i = 0; i < Abilities.Count; i++)
            {
                // Matched by prefab name against the Ability enum member name, as with
                // projectiles.
                if (Abilities[i].name == type.ToString())
                    return Abilities[i];
            }
            Debug.LogError(name + " Does not exist in the Database");
            return null;
        }

    public GameObject GetFlagShip(int num)
    {
        // Unlike GetLevelMap, this index is 0-based: with two flagships, num 0 and 1 return
        // prefabs and num 2 logs an error.
        if (num <= FlagShips.Count - 1)
            return FlagShips[num];

        Debug.LogError(name + " Does not exist in the Database");
        return null;
    }


}
