/*
 * Pools projectiles, effect objects and enemy ships so they are reused instead of created for each
 * use. A request scans its list for an idle entry of the matching type, reconfigures it and
 * activates it. When no entry is free, an Add method instantiates one, leaves it inactive and
 * records it in a LastSpawned field for the caller to configure. Projectiles are added ahead of
 * use as towers register through EventManager.OnNewTower. Ships come back through ResetShip, which
 * parks them for reuse or destroys them once their type's list is over MaxAmountPerShipType.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    /// <summary>
    /// Set by the first pool to wake; any later SpawnPool destroys its own GameObject in Awake.
    /// </summary>
    public static SpawnPool instance;
    public GameObject BulletPrefab;
    public GameObject RocketPrefab;
    public EnemyPrefabs EnemyPrefabs;

    /// <summary>
    /// Handoff from the Add methods to their callers: each holds only the object created last, so
    /// when AddProjectiles makes two bullets only the second is kept here.
    /// </summary>
    private Projectile LastSpawnedProjectile;
    private EnemyBasis LastSpawnedShip;
    private FXObject LastSpawnedFX;

    /// <summary>
    /// Applied only when ships come back through ResetShip; GetShip still grows a list past it when
    /// every ship of that type is in use.
    /// </summary>
    public int MaxAmountPerShipType = 15;

    /// <summary>
    /// Projectiles of all types share this list; lookups match on Type.
    /// </summary>
    public List<Projectile> SpawnedProjectiles = new List<Projectile>();
    public List<FXObject> SpawnedFX = new List<FXObject>();

    /// <summary>
    /// Ships stay in their list while inactive so GetShip can reuse them; only ResetShip removes
    /// entries.
    /// </summary>
    public List<EnemyBasis> LightEnemies = new List<EnemyBasis>();
    public List<EnemyBasis> NormalEnemies = new List<EnemyBasis>();
    public List<EnemyBasis> HeavyEnemies = new List<EnemyBasis>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
            Destroy(gameObject);
    }

    private void OnEnable()
    {
        EventManager.OnNewTower += OnNewTowerRegisterd;
    }
    private void OnDisable()
    {
        EventManager.OnNewTower -= OnNewTowerRegisterd;
    }

    /// <summary>
    /// Grows the projectile pool for each new tower: a gun tower adds two bullets, a rocket or
    /// artillery tower one rocket, and other tower types add nothing.
    /// </summary>
    void OnNewTowerRegisterd(TowerBasis value) {
        switch (value.Type) {
            case TowerType.GunTower:
                AddProjectiles(ProjectileType.Bullets, 2);
                break;
            case TowerType.RocketTower:
                AddProjectiles(ProjectileType.Rocket, 1);
                break;
            case TowerType.ArtilleryTower:
                AddProjectiles(ProjectileType.Rocket, 1);
                break;
        }
    }

    /// <summary>
    /// Each projectile is created as a child of the pool at the pool's position, tagged with its
    /// type and this pool, and left inactive until fired.
    /// </summary>
    private void AddProjectiles(ProjectileType type, int amount)
    {
        GameObject projectileObject = BulletPrefab;
        for (int i = 0; i < amount; i++)
        {
            switch (type)
            {
                case ProjectileType.Bullets:
                    projectileObject = Instantiate(BulletPrefab, transform.position, Quaternion.identity, transform);
                    projectileObject.name = "Bullet";
                    break;
                case ProjectileType.Rocket:
                    projectileObject = Instantiate(RocketPrefab, transform.position, Quaternion.identity, transform);
                    projectileObject.name = "Rocket";
                    break;
                // Artillery reuses the rocket prefab and name but keeps Type Artillery, so it is
                // handed out only to Artillery requests.
                case ProjectileType.Artillery:
                    projectileObject = Instantiate(RocketPrefab, transform.position, Quaternion.identity, transform);
                    projectileObject.name = "Rocket";
                    break;
            }
            Projectile projectile = projectileObject.GetComponent<Projectile>();
            SpawnedProjectiles.Add(projectile);
            projectile.pool = this;
            projectile.Type = type;
            projectileObject.SetActive(false);
            LastSpawnedProjectile = projectile;
        }
    }

    private void AddShip(EnemyType type, int amount, Vector3 spawnpos)
    {
        GameObject enemy = null;
        // Vector3.zero counts as no position given and is replaced by the pool's own position.
        if (spawnpos == Vector3.zero)
        {
            spawnpos = transform.position;
        }
        for (int i = 0; i < amount; i++)
        {
            switch (type)
            {
                case EnemyType.Light:
                    // Random.Range with int arguments excludes the upper bound, so with three
                    // light prefabs the index is 0, 1 or 2.
                    enemy = Instantiate(EnemyPrefabs.LightPrefabs[Random.Range(0,EnemyPrefabs.LightPrefabs.Count)], spawnpos, Quaternion.identity);
                    break;
                case EnemyType.Normal:
                    enemy = Instantiate(EnemyPrefabs.NormalPrefabs[Random.Range(0, EnemyPrefabs.NormalPrefabs.Count)], spawnpos, Quaternion.identity);
                    break;
                case EnemyType.Heavy:
                    enemy = Instantiate(EnemyPrefabs.HeavyPrefabs[Random.Range(0, EnemyPrefabs.HeavyPrefabs.Count)], spawnpos, Quaternion.identity);
                    break;

            }

            // The controller is disabled before its first frame, so its Start has not run; GetShip
            // enables it only after CurrentSpeed and AvoidanceNumber are written, and Start then
            // uses those values.
            EnemyBasis controller = enemy.GetComponent<EnemyBasis>();
            controller.enabled = false;
            switch (type)
            {
                case EnemyType.Light:
                    LightEnemies.Add(controller);
                    break;
                case EnemyType.Normal:
                    NormalEnemies.Add(controller);
                    break;
                case EnemyType.Heavy:
                    HeavyEnemies.Add(controller);
                    break;
            }
            enemy.SetActive(false);
            LastSpawnedShip = controller;
        }
    }

    private void AddFX(ProjectileType type, GameObject prefab)
    {
        GameObject fxObject = Instantiate(prefab, transform.position, Quaternion.identity, transform);
        FXObject fx = fxObject.GetComponent<FXObject>();
        SpawnedFX.Add(fx);
        fx.Type = type;
        fxObject.SetActive(false);
        LastSpawnedFX = fx;
    }

    /// <summary>
    /// Parks the projectile at the pool and hides it with its hit and miss effects; IsActive is
    /// left unchanged, and FireProjectile reuses only projectiles whose IsActive is false.
    /// </summary>
    public void ResetProjectile(Projectile projectile)
    {
        projectile.transform.position = transform.position;
        projectile.gameObject.SetActive(false);
        if(projectile.HitFX != null)
            projectile.HitFX.SetActive(false);
        if (projectile.MisFX != null)
            projectile.MisFX.SetActive(false);

    }

    /// <summary>
    /// Same rule for effects: FireFX selects by IsActive, which this method leaves unchanged.
    /// </summary>
    public void ResetFX(FXObject FX)
    {
        FX.transform.position = transform.position;
        FX.gameObject.SetActive(false);
    }

    /// <summary>
    /// A returned ship is removed and destroyed when its list is over the cap, e.g. with 16 light
    /// ships listed the returned one goes and 15 stay; with 15 it is kept, deactivated and parked
    /// at the pool.
    /// </summary>
    public void ResetShip(EnemyBasis ship)
    {
        switch (ship.Type)
        {
            case EnemyType.Light:
                if (LightEnemies.Count > MaxAmountPerShipType)
                {
                    LightEnemies.Remove(ship);
                    {
                        // The health bar is destroyed explicitly alongside the ship's GameObject.
                        Destroy(ship.Health.Healthbar);
                        Destroy(ship.gameObject);
                    }
                    return;
                }
                break;
            case EnemyType.Normal:
                if (NormalEnemies.Count > MaxAmountPerShipType)
                {
                    NormalEnemies.Remove(ship);
                    {
                        Destroy(ship.Health.Healthbar);
                        Destroy(ship.gameObject);
                    }
                    return;
                }
                break;
            case EnemyType.Heavy:
                if (HeavyEnemies.Count > MaxAmountPerShipType)
                {
                    HeavyEnemies.Remove(ship);
                    {
                        Destroy(ship.Health.Healthbar);
                        Destroy(ship.gameObject);
                    }
                    return;
                }
                break;

        }

        ship.gameObject.SetActive(false);
        ship.transform.position = transform.position;
    }

    /// <summary>
    /// Takes the first inactive ship of the requested type, or creates one, then sets its position,
    /// facing, health, combat stats, speed, avoidance, wave and destination before returning it.
    /// </summary>
    public EnemyBasis GetShip(EnemyType type, Vector3 StartPos, Transform TargetPos, float Damage, float MaxHealth, float attackSpeed, float MoveSpeed, int AvoidanceNumber, int WaveNum, GameObject HealthBarUI)
    {
        bool needsNew = false;
        EnemyBasis ship = null;
        switch (type)
        {
            case EnemyType.Light:
                if (LightEnemies.Count == 0)
                {
                    needsNew = true;
                }
                else
                {
                    // The loop breaks on the first free ship, so the j == Count - 1 check only
                    // fires when the last ship is also busy: with three busy ships needsNew is set
                    // at j = 2, while a free ship at index 2 is taken before the check runs.
                    for (int j = 0; j < LightEnemies.Count; j++)
                    {
                        if (!LightEnemies[j].gameObject.activeSelf)
                        {
                            LightEnemies[j].gameObject.SetActive(true);
                            LightEnemies[j].transform.position = StartPos;
                            LightEnemies[j].transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
                            LightEnemies[j].MaxHealth = MaxHealth;
                            LightEnemies[j].Health.MaxHealth = MaxHealth;
                            LightEnemies[j].Health.ResetHealth();
                            LightEnemies[j].Health.enabled = true;
                            // Clears any target and attack flags left from the ship's previous
                            // use.
                            LightEnemies[j].AttackHQ(null, true);
                            LightEnemies[j].Pool = this;
                            // Moves the ship's UI transform under HealthBarUI.
                            LightEnemies[j].enemyUI.parent = HealthBarUI.transform;
                            LightEnemies[j].Damage = Damage;
                            LightEnemies[j].AttackSpeed = attackSpeed;
                            LightEnemies[j].CurrentSpeed = MoveSpeed;
                            // EnemyDied turns the agent off, so it is turned back on before
                            // SetDestination writes agent.destination.
                            LightEnemies[j].agent.enabled = true;
                            LightEnemies[j].SetDestination(TargetPos);
                            // Called after CurrentSpeed is set, so fast mode is three times the
                            // new speed.
                            LightEnemies[j].MoveToMapFast(true);
                            LightEnemies[j].AvoidanceNumber = AvoidanceNumber;
                            // Set after AvoidanceNumber, so a ship whose controller EnemyDied
                            // disabled gets the new priority in OnEnable, and it resumes Update
                            // only once configured.
                            LightEnemies[j].enabled = true;
                            LightEnemies[j].WaveNum = WaveNum;
                            ship = LightEnemies[j];
                            break;
                        }
                        if (j == LightEnemies.Count - 1) { needsNew = true; }
                    }
                }
                break;
            case EnemyType.Normal:
                if (NormalEnemies.Count == 0)
                {
                    needsNew = true;
                }
                else
                {
                    // Same steps as the light branch, on NormalEnemies.
                    for (int j = 0; j < NormalEnemies.Count; j++)
                    {
                        if (!NormalEnemies[j].gameObject.activeSelf)
                        {
                            NormalEnemies[j].gameObject.SetActive(true);
                            NormalEnemies[j].transform.position = StartPos;
                            NormalEnemies[j].transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
                            NormalEnemies[j].MaxHealth = MaxHealth;
                            NormalEnemies[j].Health.MaxHealth = MaxHealth;
                            NormalEnemies[j].Health.ResetHealth();
                            NormalEnemies[j].Health.enabled = true;
                            NormalEnemies[j].AttackHQ(null, true);
                            NormalEnemies[j].Pool = this;
                            NormalEnemies[j].enemyUI.parent = HealthBarUI.transform;
                            NormalEnemies[j].Damage = Damage;
                            NormalEnemies[j].AttackSpeed = attackSpeed;
                            NormalEnemies[j].CurrentSpeed = MoveSpeed;
                            NormalEnemies[j].agent.enabled = true;
                            NormalEnemies[j].SetDestination(TargetPos);
                            NormalEnemies[j].MoveToMapFast(true);
                            NormalEnemies[j].AvoidanceNumber = AvoidanceNumber;
                            NormalEnemies[j].enabled = true;
                            NormalEnemies[j].WaveNum = WaveNum;
                            ship = NormalEnemies[j];
                            break;
                        }
                        if (j == NormalEnemies.Count - 1) { needsNew = true; }
                    }
                }
                break;
            case EnemyType.Heavy:
                if (HeavyEnemies.Count == 0)
                {
                    needsNew = true;
                }
                else
                {
                    // Same steps as the light branch, on HeavyEnemies.
                    for (int j = 0; j < HeavyEnemies.Count; j++)
                    {
                        if (!HeavyEnemies[j].gameObject.activeSelf)
                        {
                            HeavyEnemies[j].gameObject.SetActive(true);
                            HeavyEnemies[j].transform.position = StartPos;
                            HeavyEnemies[j].transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
                            HeavyEnemies[j].MaxHealth = MaxHealth;
                            HeavyEnemies[j].Health.MaxHealth = MaxHealth;
                            HeavyEnemies[j].Health.ResetHealth();
                            HeavyEnemies[j].Health.enabled = true;
                            HeavyEnemies[j].AttackHQ(null, true);
                            HeavyEnemies[j].Pool = this;
                            HeavyEnemies[j].enemyUI.parent = HealthBarUI.transform;
                            HeavyEnemies[j].Damage = Damage;
                            HeavyEnemies[j].AttackSpeed = attackSpeed;
                            HeavyEnemies[j].CurrentSpeed = MoveSpeed;
                            HeavyEnemies[j].agent.enabled = true;
                            HeavyEnemies[j].SetDestination(TargetPos);
                            HeavyEnemies[j].MoveToMapFast(true);
                            HeavyEnemies[j].AvoidanceNumber = AvoidanceNumber;
                            HeavyEnemies[j].enabled = true;
                            HeavyEnemies[j].WaveNum = WaveNum;
                            ship = HeavyEnemies[j];
                            break;
                        }
                        if (j == HeavyEnemies.Count - 1) { needsNew = true; }
                    }
                }
                break;
        }

        // AddShip already placed the new ship at StartPos and appended it to its type list, so
        // only the remaining settings are applied here.
        if (needsNew)
        {
            AddShip(type, 1, StartPos);
            LastSpawnedShip.gameObject.SetActive(true);
            LastSpawnedShip.transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
            LastSpawnedShip.MaxHealth = MaxHealth;
            LastSpawnedShip.Health.MaxHealth = MaxHealth;
            LastSpawnedShip.Health.ResetHealth();
            LastSpawnedShip.Health.enabled = true;
            LastSpawnedShip.AttackHQ(null, true);
            LastSpawnedShip.Pool = this;
            LastSpawnedShip.enemyUI.parent = HealthBarUI.transform;
            LastSpawnedShip.Damage = Damage;
            LastSpawnedShip.AttackSpeed = attackSpeed;
            LastSpawnedShip.CurrentSpeed = MoveSpeed;
            LastSpawnedShip.SetDestination(TargetPos);
            LastSpawnedShip.AvoidanceNumber = AvoidanceNumber;
            LastSpawnedShip.WaveNum = WaveNum;
            LastSpawnedShip.enabled = true;

            ship = LastSpawnedShip;
        }

        return ship;
    }

    /// <summary>
    /// Reuses the first idle projectile of the requested type, otherwise grows the pool by one;
    /// either way the projectile is placed at StartPos, marked active and fired at Target.
    /// </summary>
    public void FireProjectile(Vector3 StartPos, Transform Target, TowerType tower, ProjectileType type, float Damage, bool IsTower = true)
    {
        for (int i = 0; i < SpawnedProjectiles.Count; i++)
        {
            if (!SpawnedProjectiles[i].IsActive && SpawnedProjectiles[i].Type == type)
            {
                SpawnedProjectiles[i].Damage = Damage;
                SpawnedProjectiles[i].transform.position = StartPos;
                SpawnedProjectiles[i].IsActive = true;
                SpawnedProjectiles[i].resetToPool = false;
                SpawnedProjectiles[i].IsFiredByTower = IsTower;
                SpawnedProjectiles[i].gameObject.SetActive(true);
                SpawnedProjectiles[i].Fire(Target,StartPos, IsTower);
                return;
            }
        }

        // AddProjectiles leaves the new projectile in LastSpawnedProjectile, which is then set up
        // and fired like a reused one.
        AddProjectiles(type, 1);
        LastSpawnedProjectile.Damage = Damage;
        LastSpawnedProjectile.transform.position = StartPos;
        LastSpawnedProjectile.IsFiredByTower = IsTower;
        LastSpawnedProjectile.IsActive = true;
        LastSpawnedProjectile.gameObject.SetActive(true);
        LastSpawnedProjectile.Fire(Target, StartPos, IsTower);
    }

    /// <summary>
    /// Uses the first idle projectile of the given type, otherwise grows the pool by one of that
    /// type.
    /// </summary>
    public void FireProjectileAsArtillery(Vector3 StartPos, Vector3 endpos, ProjectileType type, float Damage)
    {
        for (int i = 0; i < SpawnedProjectiles.Count; i++)
        {
            if (!SpawnedProjectiles[i].IsActive && SpawnedProjectiles[i].Type == type)
            {
                SpawnedProjectiles[i].Damage = Damage;
                SpawnedProjectiles[i].transform.position = StartPos;
                SpawnedProjectiles[i].IsActive = true;
                SpawnedProjectiles[i].IsFiredByTower = true;
                SpawnedProjectiles[i].gameObject.SetActive(true);
                SpawnedProjectiles[i].FireAsArtillery(endpos);
                return;
            }
        }

        AddProjectiles(type, 1);
        LastSpawnedProjectile.Damage = Damage;
        LastSpawnedProjectile.transform.position = StartPos;
        LastSpawnedProjectile.IsActive = true;
        LastSpawnedProjectile.gameObject.SetActive(true);
        LastSpawnedProjectile.FireAsArtillery(endpos);
    }

    /// <summary>
    /// Effects are pooled by ProjectileType, not by prefab: prefab is used only when no idle effect
    /// of that type exists, so an idle effect made from another prefab with the same type is reused
    /// instead.
    /// </summary>
    public void FireFX(Vector3 FxPos, ProjectileType type, GameObject prefab)
    {
        for (int i = 0; i < SpawnedFX.Count; i++)
        {
            if (!SpawnedFX[i].IsActive && SpawnedFX[i].Type == type)
            {
                SpawnedFX[i].transform.position = FxPos;
                SpawnedFX[i].IsActive = true;
                SpawnedFX[i].gameObject.SetActive(true);
                return;
            }
        }

        AddFX(type, prefab);
        LastSpawnedFX.transform.position = FxPos;
        LastSpawnedFX.IsActive = true;
        LastSpawnedFX.gameObject.SetActive(true);
    }
}
