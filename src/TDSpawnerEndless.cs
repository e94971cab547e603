/*
 * Builds each wave from a weight budget, then spawns it in timed groups across the lanes.
 * CalulateWave fills CurrentEndlessWave with random unlocked enemies until curWeight is spent and
 * splits them into mini-wave sizes. SpawnEndlessEnemies walks that list and pauses between
 * mini-waves. NextWave grows the budget and stat multiplier, then computes and spawns the next
 * wave. CountdownToNextWave calls NextWave once the wave time is up and the field is clear.
 * CanSpawnNextWave gates NextWave and is set AllowNextWaveEarlyTime seconds after a wave finishes
 * spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TDSpawnerEndless : TDSpawner
{
    public EndlessEnemy[] Enemies;
    public float SpawnBackDistance = 1300;
    [Header("Level Stats")]
    public float StartWeight;
    public float WeightIncreasePerLevel;
    public float ExponentialWeightIncrease;
    public float StatsIncreasePerLevel;
    private float SpawnInterval = 1;
    [Header("Spawn Times")]
    public float MiniWaveUnder10 = 6;
    public float MiniWaveUnder20 = 12;
    public float MiniWaveAbove20 = 18;

    [Header("Wave Settings")]
    public float MaxWaveTime = 120;
    public float AllowNextWaveEarlyTime = 15;
    public int MaxWaveSize = 80;
    private EndlessWave CurrentEndlessWave;
    private int SpawnAvoidanceNumber;

    private Coroutine WaveTimeCor;
    private SpawnPool pool;

    private float curWeight = 1;
    private float weightIncrease = 1;
    private float statsModifier = 1;
    int YLaneNum = 1;

    /// <summary>
    /// Settings come from Data in normal mode and from the inspector in endless mode, where the
    /// wave count becomes 9999; the tutorial overrides both with three waves, flat weights and no
    /// stat growth.
    /// </summary>
    public override void InitializeSpawner()
    {
        GM = GetComponent<TDGameManager>();
        pool = SpawnPool.instance;
        if (!GM.EndlessMode)
        {
            AmountOfWaves = Data.WaveAmount;
            StartWeight = Data.StartWeight;
            WeightIncreasePerLevel = Data.WeightIncrese;
            ExponentialWeightIncrease = Data.ExponentialWeightIncrese;
            statsModifier = Data.StartStat;
            StatsIncreasePerLevel = Data.StatIncrese;
        }
        else
        {
            AmountOfWaves = 9999;
        }
        if (GM.Tutorial)
        {
            AmountOfWaves = 3;
            StartWeight = 1;
            WeightIncreasePerLevel = 1;
            ExponentialWeightIncrease = 1;
            statsModifier = 0.5f;
            StatsIncreasePerLevel = 0;
        }
        // Adds one entry per EnemyType member by casting indices 0 to count - 1, which matches the
        // members only when they are numbered from zero without gaps.
        for (int i = 0; i < Enum.GetValues(typeof(EnemyType)).Length; i++)
        {
            EnemySpawnData enemyspawndata = new EnemySpawnData();
            enemyspawndata.Type = (EnemyType)i;
            enemyspawndata.Data = Database.instance.GetEnemyData(enemyspawndata.Type.ToString());
            SpawnData.Add(enemyspawndata);
        }
        curWeight = StartWeight;
        weightIncrease = WeightIncreasePerLevel;
        CalulateWave();
    }
    public override void StartNextWaveEarly()
    {
        // Stops the pending countdown so it cannot advance the wave again, then sets
        // CanSpawnNextWave so NextWave is not ignored.
        StopCoroutine(WaveTimeCor);
        CanSpawnNextWave = true;
        NextWave();
    }

    public override void SpawnWave(int waveNum)
    {
        CanSpawnNextWave = false;
        // Spawns the already computed CurrentEndlessWave and starts its countdown; NextWave
        // recomputes CurrentEndlessWave for each following wave.
        WaveTimeCor = StartCoroutine(CountdownToNextWave(CurrentEndlessWave.WaveTime));
        StartCoroutine(SpawnEndlessEnemies(CurrentEndlessWave));
    }

    /// <summary>
    /// Ignored until CanSpawnNextWave is set, either by AllowNextWaveToBeSpawned or by
    /// StartNextWaveEarly, while the spawner is disabled, and once the game has ended.
    /// </summary>
    public override void NextWave()
    {
        if (CanSpawnNextWave && enabled && GM.Gstatus != GameStatus.GameFinishedFase)
        {
            EventManager.NextWaveButtonActive(false);
            // The increase itself grows by ExponentialWeightIncrease each wave. Example: start 10,
            // per level 2 and exponential 1 give budgets 10, 12, 15, 19.
            curWeight += weightIncrease;
            weightIncrease += ExponentialWeightIncrease;
            // Adds StatsIncreasePerLevel / 100, so 5 adds 0.05 per wave; with 0, as in the
            // tutorial, 100 / 0 is float infinity and the added amount is 0.
            statsModifier += 1 / (100 / StatsIncreasePerLevel);
            CanSpawnNextWave = false;
            CurrentWave++;

            CalulateWave();
            WaveTimeCor = StartCoroutine(CountdownToNextWave(CurrentEndlessWave.WaveTime));
            StartCoroutine(SpawnEndlessEnemies(CurrentEndlessWave));
        }
    }

    /// <summary>
    /// Picks range over every index up to the highest unlocked one. A pick heavier than the
    /// remaining budget is retried, and once less than 1 point remains such a pick ends the fill.
    /// Each accepted enemy adds its WaveTimeToAdd, capped at MaxWaveTime.
    /// </summary>
    private void CalulateWave()
    {
        float RestWeight = curWeight;
        EndlessWave wave = new EndlessWave();
        int HighestPossibleEnemy = GetHighestPossibleEnemy();
        int EnemyNumber;
        while (RestWeight > 0)
        {
            EnemyNumber = UnityEngine.Random.Range(0, HighestPossibleEnemy + 1);
            if (Enemies[EnemyNumber].Weight <= RestWeight)
            {
                // The size test runs before the add, so a wave can reach MaxWaveSize + 1 entries.
                if (wave.SpawnOrder.Count > MaxWaveSize) { break; }
                wave.SpawnOrder.Add(Enemies[EnemyNumber].Type);
                wave.WaveTime += Enemies[EnemyNumber].WaveTimeToAdd;
                if (wave.WaveTime > MaxWaveTime) { wave.WaveTime = MaxWaveTime; }
                RestWeight -= Enemies[EnemyNumber].Weight;
            }
            else if (RestWeight < 1)
            {
                RestWeight = 0;
                continue;
            }
        }

        // Under 12 enemies the wave splits into groups of 4. A leftover of 1 joins the last group,
        // while a leftover of 2 or 3 replaces the first group and a 4 is appended. Examples: 9
        // gives 4, 5; 10 gives 2, 4, 4; 3 gives just 3.
        float Restamount = wave.SpawnOrder.Count;
        if (Restamount < 12)
        {
            if (Restamount >= 4)
            {
                while (Restamount > 0)
                {
                    if (Restamount >= 4)
                    {
                        wave.MiniSpawnWave.Add(4);
                        Restamount -= 4;
                    }
                    else if (Restamount > 1)
                    {
                        wave.MiniSpawnWave[0] = Mathf.RoundToInt(Restamount);
                        wave.MiniSpawnWave.Add(4);
                        Restamount -= Restamount;
                    }
                    else
                    {
                        wave.MiniSpawnWave[wave.MiniSpawnWave.Count - 1]++;
                        Restamount -= Restamount;
                    }
                }
            }
            else
            {
                wave.MiniSpawnWave.Add(Mathf.RoundToInt(Restamount));
            }
        }
        else if (Restamount >= 12)
        {
            // True when the count divides evenly by 3. Example: 15 gives 5, 5, 5.
            if (IsWholeNumber(Restamount / 3))
            {
                for (int i = 0; i < 3; i++)
                {
                    wave.MiniSpawnWave.Add((Mathf.RoundToInt(Restamount)) / 3);
                }
            }
            else
            {
                // Offset ends as 1 or 2, the amount above a multiple of 3, and goes to the third
                // group; 14 gives Offset 2 and groups 4, 4, 6.
                int Offset = 1;
                while (IsWholeNumber((Restamount - Offset) / 3) == false)
                {
                    Offset++;
                }
                for (int i = 0; i < 3; i++)
                {
                    if (i < 2)
                    {
                        wave.MiniSpawnWave.Add((Mathf.RoundToInt(Restamount) - Offset) / 3);
                    }
                    else
                    {
                        wave.MiniSpawnWave.Add(((Mathf.RoundToInt(Restamount) - Offset) / 3) + Offset);
                    }
                }
            }
        }
        CurrentEndlessWave = wave;
    }
    private bool IsWholeNumber(float myFloat)
    {
        // Approximately absorbs float error from the division by 3.
        return Mathf.Approximately(myFloat, Mathf.RoundToInt(myFloat));
    }
    /// <summary>
    /// Returns the last index whose StartLevel is at most CurrentWave, or 0 if none; since any
    /// lower index can also be picked, Enemies is expected in ascending StartLevel order.
    /// </summary>
    private int GetHighestPossibleEnemy()
    {
        for (int i = Enemies.Length - 1; i > -1; i--)
        {
            if (Enemies[i].StartLevel <= CurrentWave)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// While enemies remain and force is false, checks again every 5 seconds, storing each new
    /// coroutine in WaveTimeCor so StartNextWaveEarly stops the live one.
    /// </summary>
    public override IEnumerator CountdownToNextWave(float time, bool force = false)
    {
        yield return new WaitForSeconds(time);
        if (GM.CurrentEnemies.Count == 0 || force)
        {
            NextWave();
        }
        else
        {
            WaveTimeCor = StartCoroutine(CountdownToNextWave(5));
        }
    }

    /// <summary>
    /// Ignores spawnOrder and spawns the current endless wave instead.
    /// </summary>
    public override IEnumerator SpawnEnemies(List<ObjectsToSpawn> spawnOrder)
    {
        StartCoroutine(SpawnEndlessEnemies(CurrentEndlessWave));
        yield return null;
    }

    public IEnumerator SpawnEndlessEnemies(EndlessWave Wave)
    {
        float MiniSpawnInterval = 0.0f;
        if (Wave.SpawnOrder.Count <= 10)
        {
            MiniSpawnInterval = MiniWaveUnder10;
        }
        else if (Wave.SpawnOrder.Count <= 20)
        {
            MiniSpawnInterval = MiniWaveUnder20;
        }
        else if (Wave.SpawnOrder.Count > 20)
        {
            MiniSpawnInterval = MiniWaveAbove20;
        }
        // Starting at 1 makes the value k + 1 after k spawns, so with groups 4, 4 the fourth spawn
        // passes the limit of 4 and triggers the pause; no pause follows the last group.
        int amountSpawnedThisWave = 1;
        int miniWaveNum = 0;
        // Every branch of CalulateWave adds at least one group, so index 0 exists.
        int NextSpawnLimit = Wave.MiniSpawnWave[0];

        for (int i = 0; i < Wave.SpawnOrder.Count; i++)
        {
            EnemyData data = GetTypeData(Wave.SpawnOrder[i]);
            EnemyBasis returnEnemy = null;
            // Lanes cycle from 2 up to EndPositions.Count - 2 and back to 1, carrying over between
            // waves; with five end positions that is 2, 3, 1, 2, 3, so indices 0 and 4 go unused.
            if (YLaneNum < EndPositions.Count - 2)
            {
                YLaneNum++;
            }
            else
            {
                YLaneNum = 1;
            }
            Vector3 spawn = SpawnPositions[YLaneNum].position;
            Vector3 spawnpos = new Vector3(spawn.x, spawn.y, spawn.z + SpawnBackDistance);
            // The SpawnInterval lookups assume Enemies holds Light, Normal and Heavy at indices 0,
            // 1 and 2.
            switch (Wave.SpawnOrder[i])
            {
                case EnemyType.Light:
                    returnEnemy = pool.GetShip(EnemyType.Light, spawnpos, EndPositions[YLaneNum], data.Damage * statsModifier, data.Health * statsModifier,
                        data.AttackSpeed, data.MovementSpeed, SpawnAvoidanceNumber, CurrentWave, UI);
                    SpawnInterval = Enemies[0].SpawnInterval;
                    break;
                case EnemyType.Normal:
                    returnEnemy = pool.GetShip(EnemyType.Normal, spawnpos, EndPositions[YLaneNum], data.Damage * statsModifier, data.Health * statsModifier,
                        data.AttackSpeed, data.MovementSpeed, SpawnAvoidanceNumber, CurrentWave, UI);
                    SpawnInterval = Enemies[1].SpawnInterval;
                    break;
                case EnemyType.Heavy:
                    returnEnemy = pool.GetShip(EnemyType.Heavy, spawnpos, EndPositions[YLaneNum], data.Damage * statsModifier, data.Health * statsModifier,
                        data.AttackSpeed, data.MovementSpeed, SpawnAvoidanceNumber, CurrentWave, UI);
                    SpawnInterval = Enemies[2].SpawnInterval;
                    break;
                default:
                    break;
            }
            // A type without a case here, or a null from the pool, leaves returnEnemy null and is
            // logged.
            if (returnEnemy == null)
            {
                Debug.LogError("Null returned to spawner");
            }
            GM.CurrentEnemies.Add(returnEnemy);

            amountSpawnedThisWave++;
            SpawnAvoidanceNumber++;
            // Wraps to 0 at 100 and carries over between waves, so GetShip receives values 0 to
            // 99.
            if (SpawnAvoidanceNumber == 100)
            {
                SpawnAvoidanceNumber = 0;
            }
            if (amountSpawnedThisWave <= NextSpawnLimit)
            {
                yield return new WaitForSeconds(0);
            }
            else
            {
                miniWaveNum++;
                if (miniWaveNum < Wave.MiniSpawnWave.Count)
                {
                    NextSpawnLimit += Wave.MiniSpawnWave[miniWaveNum];
                    yield return new WaitForSeconds(MiniSpawnInterval);
                }
            }
        }
        fullWavesSpawned++;
        // In normal mode the last wave leaves CanSpawnNextWave false, so NextWave ignores further
        // calls; otherwise the next wave may begin AllowNextWaveEarlyTime seconds from now.
        if (!GM.EndlessMode && AmountOfWaves == fullWavesSpawned)
        {
            CanSpawnNextWave = false;
        }
        else
        {
            StartCoroutine(AllowNextWaveToBeSpawned());
        }
        yield return null;
    }

    private IEnumerator AllowNextWaveToBeSpawned()
    {
        yield return new WaitForSeconds(AllowNextWaveEarlyTime);
        CanSpawnNextWave = true;
    }

    [Serializable] public class EndlessWave
	{
        public float WaveTime;
        public float MiniWaveInterval;
        public List<EnemyType> SpawnOrder = new List<EnemyType>();
        public List<int> MiniSpawnWave = new List<int>();
    }
    /// <summary>
    /// Weight is this enemy's cost from the budget, StartLevel the first wave it can appear in, and
    /// WaveTimeToAdd the seconds it adds to the countdown.
    /// </summary>
    [Serializable] public class EndlessEnemy
    {
        public EnemyType Type;
        public int StartLevel;
        public int Weight = 1;
        public float WaveTimeToAdd = 30;
        public int SpawnInterval = 1;
    }
}
