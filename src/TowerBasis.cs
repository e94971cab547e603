/*
 * Drives one tower through two phases. While BuildMode is set, each frame it follows Pos across
 * the tile grid, highlights the tile under it and sets canBuild; Place then claims the tiles and
 * ends build mode. After that, tagged enemies that enter its trigger colliders fill
 * EnemiesInRange, SelectTarget picks the newest living one, and Update aims and fires through a
 * coroutine gated by canFire. Enemy-death events prune the list. Stats are loaded from Database by
 * type name at Start and then overridden by the account's upgrade level, while tiles are looked up
 * in TDGameManager's dictionary by keys of the form "X:<x> Y:<y>".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerBasis : MonoBehaviour
{
    [Header("Tower Stats")]
    public TowerType Type;
    public ProjectileType projectile;

    public Tile CurrentTile;
    /// <summary>
    /// Number of grid tiles the footprint spans in a line; above 1, the build check and Place lay
    /// it along Y or X depending on TowerRotationVertical.
    /// </summary>
    public int TowerTileSize = 1;
    public bool TowerRotationVertical = true; //true is vertical, false is horizontal

    public int TowerLevel = 1;

    /// <summary>
    /// These are inspector defaults that GetTowerStats overwrites at Start. AttackSpeed is the wait
    /// in seconds between shots, so a larger value fires more slowly.
    /// </summary>
    public float Damage = 5;
    public float AttackSpeed = 1;
    /// <summary>
    /// Range is not read here; the tower's reach is the radius of the child sphere collider, which
    /// GetTowerStats sets.
    /// </summary>
    public float Range = 3;

    /// <summary>
    /// When set, Update neither aims nor fires, but target selection still runs.
    /// </summary>
    public bool SpecialAttackMethod;

    public Transform FirePosition;
    public Transform RotationPoint;

    public ObjectHealth Health;

    /// <summary>
    /// Enemies are kept in the order they entered; SelectTarget takes the last entry, so the newest
    /// arrival is targeted first.
    /// </summary>
    public List<EnemyBasis> EnemiesInRange = new List<EnemyBasis>();

    public AudioClip FireSound;

    public GameObject FireFX;

    #region visibleStats

    [Header("Enemies in range")]

    public EnemyBasis CurrentTarget;

    /// <summary>
    /// Health of CurrentTarget, which Update reads every frame; SelectTarget sets it together with
    /// CurrentTarget.
    /// </summary>
    private ObjectHealth CurrentTargetHealth;

    #endregion

    #region HiddenStats

    [HideInInspector]
    public bool canFire = true;

    #endregion

    [Space]
    public Vector2 Pos;

    [Header("Apperance")]
    public bool BuildMode;
    public TowerMaterials Materials;

    [HideInInspector]
    public MeshRenderer mRenderer;

    [HideInInspector]
    public List<Tile> towerTiles = new List<Tile>();

    /// <summary>
    /// Result of the latest CanBuild call; statuses that CanBuild does not list leave it unchanged.
    /// </summary>
    [HideInInspector]
    public bool canBuild;

    private Tile BuildTile;

    /// <summary>
    /// Tile highlighted by the previous build check; its material is restored before another tile
    /// is highlighted.
    /// </summary>
    private Tile LastTile;

    /// <summary>
    /// Together with firstCheck, this lets a single-tile check skip CanBuild while the tile's
    /// status stays the same.
    /// </summary>
    private TileStatus lastTileStatus;

    private SphereCollider RangeCollider;
    /// <summary>
    /// Wall found under a single-tile tower during the build check; Place deletes it only if the
    /// tower ends up on that same tile.
    /// </summary>
    private TowerBasis TowerToDelete;

    private bool firstCheck = true;
    private TowerData towerStats;

    /// <summary>
    /// GetTowerStats writes Health.MaxHealth and the collider radius, so both components must be
    /// fetched before it runs.
    /// </summary>
    public virtual void Start()
    {
        RangeCollider = GetComponentInChildren<SphereCollider>();
        Health = GetComponent<ObjectHealth>();
        GetTowerStats(Type);
    }

    public virtual void Update()
    {
        if (!BuildMode)
        {
            // Aims and fires only while the target still has health; a dead target is handled by
            // the reselection below.
            if (!SpecialAttackMethod && CurrentTarget != null && CurrentTargetHealth.Health > 0)
            {
                AttackTarget();
                AimAtTarget();
            }

            // Because && binds tighter than ||, this reselects when there is no target but enemies
            // are in range, or when the current target's health has reached zero.
            if (CurrentTarget == null && EnemiesInRange.Count > 0 || CurrentTarget != null && CurrentTargetHealth.Health <= 0)
            {
                SelectTarget();
            }
        }
        else
        {
            // In build mode only the placement preview runs, with no targeting.
            CheckBuildTileStatus();
        }
    }

    public virtual void OnEnable()
    {
        // Walls never react to enemy deaths; the same test in OnDisable keeps subscribe and
        // unsubscribe paired.
        if (Type != TowerType.Wall)
            EventManager.OnEnemyDied += OnEnemyDied;
    }
    public virtual void OnDisable()
    {
        if (Type != TowerType.Wall)
            EventManager.OnEnemyDied -= OnEnemyDied;
    }

    /// <summary>
    /// Toggles the yaw between 0 and 90 degrees; the flag also decides whether a multi-tile
    /// footprint runs along Y (vertical) or X.
    /// </summary>
    public virtual void RotateTower()
    {
        if (TowerRotationVertical)
        {
            TowerRotationVertical = false;
            transform.eulerAngles = new Vector3(0, 90, 0);
        }
        else
        {
            TowerRotationVertical = true;
            transform.eulerAngles = Vector3.zero;
        }
    }

    public virtual void CheckBuildTileStatus()
    {
        // The tile from last frame is restored first, so at most one tile stays highlighted by
        // this check.
        if (LastTile != null)
        {
            LastTile.ChangeMaterial(true);
        }
        // The anchor lookup rounds the position to the nearest cell, e.g. Pos (2.6, 4.2) reads the
        // key X:3 Y:4.
        string tile = "X:" + Mathf.RoundToInt(Pos.x) + " Y:" + Mathf.RoundToInt(Pos.y);
        if (TDGameManager.instance.Tiles.ContainsKey(tile))
        {
            BuildTile = TDGameManager.instance.Tiles[tile];
            CurrentTile = BuildTile;
            if (TowerTileSize > 1)
            {
                towerTiles.Clear();

                // Offset from the anchor to the first footprint tile: size 3 gives 1, covering
                // anchor-1 to anchor+1, and size 2 also gives 1, covering anchor-1 and the anchor.
                int centerTile = 0;
                if (TowerTileSize % 2 == 0)
                {
                    centerTile = TowerTileSize / 2;
                }
                else
                {
                    centerTile = (TowerTileSize - 1) / 2;
                }

                // Every footprint tile must exist and be Free. The first one that fails reports
                // Used, clears CurrentTile and ends the check.
                for (int i = 0; i < TowerTileSize; i++)
                {
                    string Currenttile;
                    if (TowerRotationVertical)
                    {
                        Currenttile = "X:" + Pos.x + " Y:" + (Pos.y - centerTile + i);
                    }
                    else
                    {
                        Currenttile = "X:" + (Pos.x - centerTile + i) + " Y:" + Pos.y;
                    }
                    if (TDGameManager.instance.Tiles.ContainsKey(Currenttile))
                    {
                        Tile tileHolder = TDGameManager.instance.Tiles[Currenttile];
                        if (tileHolder.Status == TileStatus.Free)
                        {
                            towerTiles.Add(tileHolder);
                        }
                        else
                        {
                            CanBuild(TileStatus.Used, tileHolder);
                            CurrentTile = null;
                            return;
                        }
                    }
                    else
                    {
                        CanBuild(TileStatus.Used, CurrentTile);
                        CurrentTile = null;
                        return;
                    }
                }
                // The whole footprint is free. This path neither highlights a tile nor updates
                // LastTile.
                firstCheck = false;
                lastTileStatus = BuildTile.Status;
                CanBuild(TileStatus.Free, CurrentTile);
            }
            else
            {
                // A wall under a single-tile tower can be replaced: CanBuild records it in
                // TowerToDelete and allows building.
                if (BuildTile.CurrentTower != null && BuildTile.CurrentTower.Type == TowerType.Wall)
                {
                    firstCheck = false;
                    CanBuild(TileStatus.Used, BuildTile, true);
                    lastTileStatus = BuildTile.Status;
                }
                else if (BuildTile.Status != lastTileStatus || firstCheck)
                {
                    firstCheck = false;
                    lastTileStatus = BuildTile.Status;
                    CanBuild(lastTileStatus, BuildTile);
                }
                // Highlights the tile under the tower and remembers it, so the next check or Place
                // can restore it.
                BuildTile.ChangeMaterial(false);
                LastTile = BuildTile;
            }
        }
        else
        {
            // Off the grid there is no tile, and canBuild keeps its last value.
            CurrentTile = null;
        }
    }

    /// <summary>
    /// Commits the tower to its tiles. GetTilesAfter rebuilds the footprint from Pos without
    /// checking tile status. A multi-tile tower always leaves build mode; a single-tile one leaves
    /// it only on a Free or Border tile, or when it is the PlayerHQ. CurrentTile is given this
    /// tower in every case, so it must not be null.
    /// </summary>
    public virtual void Place(bool GetTilesAfter = false)
    {
        if (LastTile != null)
        {
            LastTile.ChangeMaterial(true);
        }
        // Deletes the wall that CanBuild marked for replacement, but only if placement ends on
        // that wall's tile.
        if (TowerToDelete != null)
        {
            if (TowerToDelete.CurrentTile == CurrentTile)
            {
                EventManager.DeleteTower(TowerToDelete);
                TowerToDelete = null;
            }
        }
        if (GetTilesAfter)
        {
            int centerTile = 0;
            if (TowerTileSize % 2 == 0)
            {
                centerTile = TowerTileSize / 2;
            }
            else
            {
                centerTile = (TowerTileSize - 1) / 2;
            }

            for (int i = 0; i < TowerTileSize; i++)
            {
                string Currenttile;
                if (TowerRotationVertical)
                {
                    Currenttile = "X:" + Pos.x + " Y:" + (Pos.y - centerTile + i);
                }
                else
                {
                    Currenttile = "X:" + (Pos.x - centerTile + i) + " Y:" + Pos.y;
                }
                if (TDGameManager.instance.Tiles.ContainsKey(Currenttile))
                {
                    Tile tileHolder = TDGameManager.instance.Tiles[Currenttile];
                    towerTiles.Add(tileHolder);
                }
            }
        }

        // Free footprint tiles become Used; for the PlayerHQ, tiles that are already taken only
        // get their material changed.
        if (towerTiles.Count > 0)
        {
            for (int i = 0; i < towerTiles.Count; i++)
            {
                if (towerTiles[i].Status == TileStatus.Free)
                {
                    towerTiles[i].ChangeTileStatus(TileStatus.Used);
                }
                else if (Type == TowerType.PlayerHQ)
                {
                    towerTiles[i].ChangeMaterial(false, true);
                }
            }
            BuildMode = false;
        }
        else if (CurrentTile.Status == TileStatus.Free || CurrentTile.Status == TileStatus.Border || Type == TowerType.PlayerHQ)
        {
            BuildMode = false;
            CurrentTile.ChangeTileStatus(TileStatus.Used);
        }
        CurrentTile.CurrentTower = this;
    }

    public virtual void SetBuildMaterial()
    {
    }

    /// <summary>
    /// With replaceTower and a tile, stores that tile's tower for Place to delete and allows
    /// building. Otherwise Free and Border allow building, Used, HQ, SpawnPos and NotUsable forbid
    /// it, and any other status leaves canBuild unchanged.
    /// </summary>
    public virtual void CanBuild(TileStatus tileStatus, Tile currentTile = null, bool replaceTower = false)
    {
        if (replaceTower && currentTile != null)
        {
            TowerToDelete = currentTile.CurrentTower;
            canBuild = true;
        }
        else
        {
            switch (tileStatus)
            {
                case TileStatus.Free:
                    canBuild = true;
                    break;
                case TileStatus.Used:
                    canBuild = false;
                    break;
                case TileStatus.Border:
                    canBuild = true;
                    break;
                case TileStatus.HQ:
                    canBuild = false;
                    break;
                case TileStatus.SpawnPos:
                    canBuild = false;
                    break;
                case TileStatus.NotUsable:
                    canBuild = false;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Base values come from Database, keyed by the type's name; the range goes to the collider
    /// radius, not to the Range field.
    /// </summary>
    public virtual void GetTowerStats(TowerType type)
    {
        towerStats = Database.instance.GetTowerData(type.ToString());
        TowerLevels levels = Account.instance.towerLevel;
        Damage = towerStats.Damage;
        AttackSpeed = towerStats.FireSpeed;
        Health.MaxHealth = towerStats.Health;
        if (RangeCollider != null)
        {
            RangeCollider.radius = towerStats.Range;
        }

        // An upgrade level n of 1 or more replaces the base values with UpgradeStats[n - 1], e.g.
        // GunTowerLevel 2 reads UpgradeStats[1], while level 0 keeps the base stats. PlayerHQ and
        // Wall keep their base values.
        switch (type)
        {
            case TowerType.PlayerHQ:
                break;
            case TowerType.Docks:
                projectile = ProjectileType.Melee;
                if (levels.DocksLevel >= 1)
                {
                    Damage = towerStats.UpgradeStats[levels.DocksLevel - 1].LevelDamage;
                    AttackSpeed = towerStats.UpgradeStats[levels.DocksLevel - 1].LevelFireSpeed;
                    Health.MaxHealth = towerStats.UpgradeStats[levels.DocksLevel - 1].LevelHealth;
                    RangeCollider.radius = towerStats.UpgradeStats[levels.DocksLevel - 1].LevelRange;
                }
                break;
            case TowerType.RocketTower:
                projectile = ProjectileType.Rocket;
                if (levels.RocketTowerLevel >= 1)
                {
                    Damage = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelDamage;
                    AttackSpeed = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelFireSpeed;
                    Health.MaxHealth = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelHealth;
                    RangeCollider.radius = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelRange;
                }
                break;
            case TowerType.GunTower:
                projectile = ProjectileType.Bullets;
                if (levels.GunTowerLevel >= 1)
                {
                    Damage = towerStats.UpgradeStats[levels.GunTowerLevel - 1].LevelDamage;
                    AttackSpeed = towerStats.UpgradeStats[levels.GunTowerLevel - 1].LevelFireSpeed;
                    Health.MaxHealth = towerStats.UpgradeStats[levels.GunTowerLevel - 1].LevelHealth;
                    RangeCollider.radius = towerStats.UpgradeStats[levels.GunTowerLevel - 1].LevelRange;
                }
                break;
            case TowerType.Wall:
                projectile = ProjectileType.None;
                break;
            case TowerType.ArtilleryTower:
                projectile = ProjectileType.Rocket;
                if (levels.RocketTowerLevel >= 1)
                {
                    Damage = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelDamage;
                    AttackSpeed = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelFireSpeed;
                    Health.MaxHealth = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelHealth;
                    RangeCollider.radius = towerStats.UpgradeStats[levels.RocketTowerLevel - 1].LevelRange;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only colliders tagged Enemy are added. The EnemyBasis is read from that collider's root
    /// object, so the tagged collider may sit on a child. A target is picked at once if none is
    /// held.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            EnemiesInRange.Add(other.transform.root.gameObject.GetComponent<EnemyBasis>());
        }

        if (CurrentTarget == null && EnemiesInRange.Count > 0)
        {
            SelectTarget();
        }
    }

    /// <summary>
    /// Removes the leaving enemy, then either reselects from those that remain or clears the target
    /// when none are left.
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        if (other == CurrentTarget && EnemiesInRange.Count > 1)
        {
            SelectTarget();
            return;
        }

        if (other.tag == "Enemy")
        {
            EnemiesInRange.Remove(other.transform.root.gameObject.GetComponent<EnemyBasis>());
        }

        if (EnemiesInRange.Count == 0)
        {
            CurrentTarget = null;
        }
        else if (EnemiesInRange.Count > 0)
        {
            SelectTarget();
        }
    }

    /// <summary>
    /// Takes the last entry in the list. A dead entry is removed and the search recurses, e.g. [A
    /// alive, B dead] removes B and then targets A. A null last entry is only removed, with no
    /// retry, and CurrentTarget stays as it was.
    /// </summary>
    public virtual void SelectTarget()
    {
        if (EnemiesInRange.Count > 0 && EnemiesInRange[EnemiesInRange.Count - 1] != null)
        {
            CurrentTargetHealth = EnemiesInRange[EnemiesInRange.Count - 1].GetComponent<ObjectHealth>();
            if (CurrentTargetHealth.Health > 0)
            {
                CurrentTarget = EnemiesInRange[EnemiesInRange.Count - 1];
            }
            else
            {
                CurrentTargetHealth = null;
                CurrentTarget = null;
                EnemiesInRange.RemoveAt(EnemiesInRange.Count - 1);
                SelectTarget();
            }
        }
        else if (EnemiesInRange.Count > 0)
        {
            EnemiesInRange.RemoveAt(EnemiesInRange.Count - 1);
        }
    }

    /// <summary>
    /// The coroutine fires at once and reopens canFire after AttackSpeed seconds, so an AttackSpeed
    /// of 0.5 allows two shots per second.
    /// </summary>
    public virtual void AttackTarget()
    {
        if (canFire)
        {
            StartCoroutine(FireTimer(AttackSpeed));
            canFire = false;
        }
    }

    /// <summary>
    /// Turns only the yaw of RotationPoint toward the target, capped at 300 degrees per second; at
    /// 60 frames per second that is 5 degrees a frame.
    /// </summary>
    public virtual void AimAtTarget()
    {
        if (CurrentTarget.transform != null)
        {
            var lookPos = CurrentTarget.transform.position - RotationPoint.position;
            var rotation = Quaternion.LookRotation(lookPos);
            float _targetYAngle = rotation.eulerAngles.y;
            float _y = Mathf.MoveTowardsAngle(RotationPoint.localEulerAngles.y,
            _targetYAngle, 300 * Time.deltaTime);

            RotationPoint.localEulerAngles = new Vector3(
                RotationPoint.localEulerAngles.x,
                _y,
                RotationPoint.localEulerAngles.z);
        }
    }

    /// <summary>
    /// The coroutine runs synchronously up to the yield, so the projectile, effect and sound all
    /// start in the same frame as AttackTarget. The projectile aims at the target's Ship transform.
    /// </summary>
    private IEnumerator FireTimer(float time)
    {
        SpawnPool.instance.FireProjectile(FirePosition.position, CurrentTarget.Ship.transform, Type, projectile, Damage, true);
        SpawnPool.instance.FireFX(FirePosition.position, ProjectileType.FireFX, FireFX);
        AudioManager.instance.PlayOneShot(FireSound, SoundType.FX);
        yield return new WaitForSeconds(time);
        canFire = true;
    }

    /// <summary>
    /// Drops the dead enemy from the list and clears the target; Update picks a new one on a later
    /// frame.
    /// </summary>
    public virtual void OnEnemyDied(EnemyBasis value)
    {
        if (EnemiesInRange.Contains(value))
        {
            EnemiesInRange.Remove(value);
        }
        if (CurrentTarget == value)
        {
            CurrentTarget = null;
        }
    }

    /// <summary>
    /// Scales current health with max health so their ratio is kept: 50 of 100 with a multiplier of
    /// 1.5 becomes 75 of 150. Attack speed and range do not change.
    /// </summary>
    public virtual void UpgradeTower(float DamageMultiplier, float HealthMultiplier)
    {
        TowerLevel++;
        Damage *= DamageMultiplier;
        Health.MaxHealth *= HealthMultiplier;
        Health.Health *= HealthMultiplier;
    }

    /// <summary>
    /// Restores the normal material on the last highlighted tile without placing anything.
    /// </summary>
    public void RevertTile()
    {
        if (LastTile != null)
        {
            LastTile.ChangeMaterial(true);
        }
    }
}
