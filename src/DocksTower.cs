/*
 * Runs a dock that spawns DocksUnit boats, parks them at idle points beside the tower and hands
 * each of them an enemy from EnemiesInRange. Update starts SpawnUnits once BuildMode ends. The
 * units then call back through AssignNewTarget, OnUnitNotIdle and OnUnitDied, which keep the Units
 * slots, the UnitsIdle count and the parallel DeadUnits/DeathTime lists in step. A placed tower
 * revives its dead units after SpawnTime, while the ability version, scaled from ability data,
 * reports to AbilityScript instead.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

public class DocksTower : TowerBasis
{
    /// <summary>
    /// Side whose idle points the units use; CheckTowerSurroundings tests the sides in this order.
    /// </summary>
    public enum UnitSpawnSide
    {
        Front,
        Back,
        Left,
        Right
    }

    public bool IsAbility;
    [Header("Dock Tower Data")]
    public int MaxUnits = 3;
    /// <summary>
    /// Count of units marked idle; AssignNewTarget raises it and OnUnitNotIdle lowers it, but not
    /// below zero.
    /// </summary>
    public int UnitsIdle;
    public float SpawnTime;

    /// <summary>
    /// Indexed by each unit's indexNumber; units write their CurrentEnemy here, and AssignNewTarget
    /// reads it to spread the targets.
    /// </summary>
    public List<DocksUnitData> Units = new List<DocksUnitData>();
    /// <summary>
    /// Parallel to DeathTime: entry i died at DeathTime[i], and both lists change together.
    /// </summary>
    public List<DocksUnit> DeadUnits = new List<DocksUnit>();
    private List<float> DeathTime = new List<float>();
    private List<GameObject> Targets = new List<GameObject>();
    private List<Transform> IdlePositions = new List<Transform>();

    public Transform SpawnPos;
    public GameObject UnitPrefab;
    public GameObject Tower;
    public Transform UnitIdlePosFront;
    public Transform UnitIdlePosBack;
    public Transform UnitIdlePosLeft;
    public Transform UnitIdlePosRight;

    [HideInInspector]
    public AbilitySupportShips AbilityScript;
    private bool unitsSpawned;

    private UnitSpawnSide spawnSide;

    public override void Start()
    {
        base.Start();

        // The slots must exist before SpawnUnits runs, because it writes Units[i].Unit by index.
        for (int i = 0; i < MaxUnits; i++)
        {
            Units.Add(new DocksUnitData());
        }

        SpecialAttackMethod = true;

        if (IsAbility)
        {
            // Layer 2 is Unity's default Ignore Raycast layer; the ability version also hides the
            // tower model and turns off its NavMeshObstacle.
            gameObject.layer = 2;
            Tower.SetActive(false);
            transform.GetComponent<NavMeshObstacle>().enabled = false;
            EventManager.AbilityDocksTower();
        }
    }

    public override void Update()
    {
        if (BuildMode)
        {
            base.Update();
        }

        if (!BuildMode && !unitsSpawned)
        {
            unitsSpawned = true;
            StartCoroutine(SpawnUnits());
        }

        // The ability version never revives its units, and it keeps reporting every frame while
        // three units are dead.
        if (!IsAbility)
        {
            if (DeadUnits.Count > 0)
            {
                ReviveUnits();
            }
        }
        else if (IsAbility && DeadUnits.Count == 3)
        {
            AbilityScript.UnitsAreDead();
        }

        // Idle units get targets in slot order; the loop stops once GetTarget, through
        // OnUnitNotIdle, has brought UnitsIdle to zero.
        if (UnitsIdle > 0 && EnemiesInRange.Count > 0)
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].Unit.IsIdle)
                {
                    AssignNewTarget(Units[i].Unit);
                }

                if (UnitsIdle == 0)
                {
                    break;
                }
            }
        }
    }

    IEnumerator SpawnUnits()
    {
        if (IsAbility)
        {
            var data = Database.instance.GetAbilityData(Ability.SupportShips.ToString());
            Damage = data.Damage;

            float radius = data.RadiusOfEffect;
            float health = data.Health;
            float movementSpeed = data.MovementSpeed;
            float attackSpeed = data.AttackSpeed;

            // Scaling runs once per level and only above level 1, so level 2 applies each
            // multiplier twice: damage 10 with a multiplier of 1.5 becomes 10 × 1.5 × 1.5 = 22.5.
            if (data.Level > 1)
            {
                for (int i = 0; i < data.Level; i++)
                {
                    Damage *= data.DamageMultiplier;
                    radius *= data.RadiusMultiplier;
                    health *= data.HealthMultiplier;
                    movementSpeed *= data.MovementSpeedMultiplier;
                    attackSpeed *= data.AttackSpeedMultiplier;
                }
            }

            // The three ability units all appear in one frame, with no delay between them.
            for (int i = 0; i < 3; i++)
            {
                GameObject newUnit = Instantiate(UnitPrefab, SpawnPos.position, SpawnPos.rotation, transform);
                DocksUnit newUnitScript = newUnit.GetComponent<DocksUnit>();

                Units[i].Unit = newUnitScript;
                newUnitScript.IdlePos = GiveUnitIdlePos(i);
                newUnitScript.AssingedTower = this;
                newUnit.name += " " + (i + 1);
                newUnitScript.MoveToIdlePos();
                newUnitScript.indexNumber = i;
                newUnitScript.Damage = Damage;
                newUnitScript.AttackSpeed = attackSpeed;
                newUnitScript.GetComponent<ObjectHealth>().MaxHealth = health;
            }
        }
        else
        {
            for (int i = 0; i < MaxUnits; i++)
            {
                GameObject newUnit = Instantiate(UnitPrefab, SpawnPos.position, SpawnPos.rotation, transform);
                DocksUnit newUnitScript = newUnit.GetComponent<DocksUnit>();

                Units[i].Unit = newUnitScript;
                newUnitScript.IdlePos = GiveUnitIdlePos(i);
                newUnitScript.AssingedTower = this;
                newUnit.name += " " + (i + 1);
                newUnitScript.MoveToIdlePos();
                newUnitScript.indexNumber = i;
                newUnitScript.Damage = Damage;

                // A 1.5-second pause follows each spawn, so three units appear at 0, 1.5 and 3
                // seconds.
                if (i != MaxUnits)
                {
                    yield return new WaitForSeconds(1.5f);
                }
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren lists the side's root transform first, so units 0, 1 and 2 take
    /// entries 1, 2 and 3, and the root needs three child transforms. Any other number falls back
    /// to entry 1. The free side is checked again for every unit.
    /// </summary>
    private Transform GiveUnitIdlePos(int unitNum)
    {
        IdlePositions.Clear();

        switch (CheckTowerSurroundings())
        {
            case UnitSpawnSide.Front:
                IdlePositions.AddRange(UnitIdlePosFront.GetComponentsInChildren<Transform>());
                break;
            case UnitSpawnSide.Back:
                IdlePositions.AddRange(UnitIdlePosBack.GetComponentsInChildren<Transform>());
                break;
            case UnitSpawnSide.Left:
                IdlePositions.AddRange(UnitIdlePosLeft.GetComponentsInChildren<Transform>());
                break;
            case UnitSpawnSide.Right:
                IdlePositions.AddRange(UnitIdlePosRight.GetComponentsInChildren<Transform>());
                break;
        }

        switch (unitNum)
        {
            case 0:
                return IdlePositions[1];
            case 1:
                return IdlePositions[2];
            case 2:
                return IdlePositions[3];
        }

        return IdlePositions[1];
    }

    /// <summary>
    /// Returns the first neighbouring tile that exists and holds no tower, checking y+1, y−1, x−1
    /// and then x+1. A tower at x 4, y 7 tries the keys X:4 Y:8, X:4 Y:6, X:3 Y:7 and X:5 Y:7. If
    /// none is free, it logs a message and still returns Front.
    /// </summary>
    private UnitSpawnSide CheckTowerSurroundings()
    {
        var manager = TDGameManager.instance;

        if (manager.Tiles.ContainsKey("X:" + Pos.x + " Y:" + (Pos.y + 1)))
        {
            Tile frontTile = manager.Tiles["X:" + Pos.x + " Y:" + (Pos.y + 1)];

            if (frontTile.CurrentTower == null)
            {
                return UnitSpawnSide.Front;
            }
        }

        if (manager.Tiles.ContainsKey("X:" + Pos.x + " Y:" + (Pos.y - 1)))
        {
            Tile backTile = manager.Tiles["X:" + Pos.x + " Y:" + (Pos.y - 1)];

            if (backTile.CurrentTower == null)
            {
                return UnitSpawnSide.Back;
            }
        }

        if (manager.Tiles.ContainsKey("X:" + (Pos.x - 1) + " Y:" + (Pos.y)))
        {
            Tile leftTile = manager.Tiles["X:" + (Pos.x - 1) + " Y:" + (Pos.y)];

            if (leftTile.CurrentTower == null)
            {
                return UnitSpawnSide.Left;
            }
        }

        if (manager.Tiles.ContainsKey("X:" + (Pos.x + 1) + " Y:" + (Pos.y)))
        {
            Tile rightTile = manager.Tiles["X:" + (Pos.x + 1) + " Y:" + (Pos.y)];

            if (rightTile.CurrentTower == null)
            {
                return UnitSpawnSide.Right;
            }
        }

        Debug.Log("No place to spawn Dock Units");
        return UnitSpawnSide.Front;
    }

    /// <summary>
    /// With no enemies, the unit goes home and counts as idle; with one enemy, every caller gets
    /// that enemy. Otherwise the first enemy that no slot is chasing wins, and the caller's own
    /// current enemy counts as chased.
    /// </summary>
    public void AssignNewTarget(DocksUnit unit)
    {
        if (unit == null)
        {
            return;
        }

        if (EnemiesInRange.Count == 0)
        {
            unit.MoveToIdlePos();

            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].Unit == unit)
                {
                    Units[i].IsIdle = true;
                    unit.IsIdle = true;
                    UnitsIdle++;
                    break;
                }
            }
            return;
        }
        else if (EnemiesInRange.Count == 1)
        {
            unit.GetTarget(EnemiesInRange[0]);
            return;
        }

        List<EnemyBasis> chasedEnemies = new List<EnemyBasis>();

        for (int i = 0; i < Units.Count; i++)
        {
            if (Units[i].CurrentEnemy != null)
            {
                chasedEnemies.Add(Units[i].CurrentEnemy);
            }
        }

        // Surplus units double up on the last enemy: with three units and enemies A and B both
        // chased, the third unit takes B. If there are at least as many enemies as units and none
        // is free, the unit keeps its current state.
        if (Units.Count > EnemiesInRange.Count)
        {
            for (int i = 0; i < EnemiesInRange.Count; i++)
            {
                if (!chasedEnemies.Contains(EnemiesInRange[i]))
                {
                    unit.GetTarget(EnemiesInRange[i]);
                    return;
                }
            }
            unit.GetTarget(EnemiesInRange[EnemiesInRange.Count - 1]);

        }
        else
        {
            for (int i = 0; i < EnemiesInRange.Count; i++)
            {
                if (!chasedEnemies.Contains(EnemiesInRange[i]))
                {
                    unit.GetTarget(EnemiesInRange[i]);
                    return;
                }
            }
        }
    }

    public void OnUnitNotIdle(DocksUnit unit)
    {
        for (int i = 0; i < Units.Count; i++)
        {
            if (Units[i].Unit == unit)
            {
                Units[i].IsIdle = false;
                unit.IsIdle = false;

                if (UnitsIdle > 0)
                {
                    UnitsIdle -= 1;
                }
                break;
            }
        }
    }

    /// <summary>
    /// UnitDied deactivates the unit; it is then logged with the current time for ReviveUnits and
    /// parked at SpawnPos, where it reappears.
    /// </summary>
    public void OnUnitDied(DocksUnit unit)
    {
        for (int i = 0; i < Units.Count; i++)
        {
            if (unit == Units[i].Unit)
            {
                unit.UnitDied();
                Units[i].IsAlive = false;
                DeadUnits.Add(unit);
                DeathTime.Add(Time.time);
                unit.transform.position = SpawnPos.position;
                unit.transform.rotation = SpawnPos.rotation;
            }
        }
    }

    /// <summary>
    /// Revives at most one unit per call, the first one whose wait is over: with SpawnTime 10 and a
    /// death at 30 seconds, the unit revives on the first frame at or after 40. FirstSpawn, set by
    /// UnitDied, makes MoveToIdlePos tween the unit home before it asks for a target.
    /// </summary>
    private void ReviveUnits()
    {
        for (int i = 0; i < DeadUnits.Count; i++)
        {
            if (DeathTime[i] + SpawnTime <= Time.time)
            {
                for (int j = 0; j < Units.Count; j++)
                {
                    if (Units[j].Unit == DeadUnits[i])
                    {
                        Units[j].IsAlive = true;
                        Units[j].Unit.gameObject.SetActive(true);
                        Units[j].Unit.MoveToIdlePos();
                        break;
                    }
                }

                DeadUnits[i].GetComponent<ObjectHealth>().ResetHealth();
                // Removing the same index from both lists keeps them aligned.
                DeadUnits.RemoveAt(i);
                DeathTime.RemoveAt(i);
                return;
            }
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }

    /// <summary>
    /// Leaving colliders are matched by their root object. The enemy is removed before its chasers
    /// are retargeted, so AssignNewTarget cannot hand it back to them.
    /// </summary>
    public override void OnTriggerExit(Collider other)
    {
        if (EnemiesInRange.Count > 0)
        {
            for (int i = 0; i < EnemiesInRange.Count; i++)
            {
                if (other.transform.root.gameObject == EnemiesInRange[i].gameObject)
                {
                    other.transform.root.GetComponent<EnemyBasis>().IsBeingAttacked = false;
                    EnemiesInRange.RemoveAt(i);
                    break;
                }
            }

            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].CurrentEnemy != null && Units[i].CurrentEnemy.gameObject == other.transform.root.gameObject)
                {
                    AssignNewTarget(Units[i].Unit);
                }
            }
        }
    }

    /// <summary>
    /// Units chasing the dead enemy are retargeted before the base handler runs.
    /// </summary>
    public override void OnEnemyDied(EnemyBasis value)
    {
        for (int i = 0; i < Units.Count; i++)
        {
            if (Units[i].CurrentEnemy == value)
            {
                AssignNewTarget(Units[i].Unit);
            }
        }

        base.OnEnemyDied(value);
    }

    private void CheckIfUnitTargetIsNull()
    {
        for (int i = 0; i < Units.Count; i++)
        {
            if (Units[i].CurrentEnemy == null)
            {
                AssignNewTarget(Units[i].Unit);
            }
        }
    }
}
