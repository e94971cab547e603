/*
 * Builds battle prefabs and ScriptableObject data assets in code. Every public builder goes
 * through Cached, so each key is made once and later calls return the same object. Towers, ships
 * and flagships are assembled from shared helpers: TowerBase, Health, HealthBar, Range, Turret and
 * Body. The list methods Towers, Enemies, Abilities, FlagShips, TowerPrefabs and FlagShipPrefabs
 * return a new list each call, but the list holds the cached assets. Because most keys hold only
 * the type, the arguments of the first call for a type fix that asset for good.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    // The battle's prefabs and data assets in their plainest working form: shapes with colliders,
    // turrets and health, and the numbers the game reads. Built once; their own scripts never run.
    public static partial class Data
    {
        /// <summary>
        /// The world size of one map tile. It sets tile scale, tower footprints, dock spawn and
        /// idle spacing.
        /// </summary>
        public const float Scale = 5f;
        public const int MapWidth = 10, MapLength = 14, Levels = Missions + 1;
        public const int TileLayer = 9, TowerLayer = 10, ProjectileLayer = 11, BlockedTileLayer = 12, GroundLayer = 8, IgnoreRaycast = 2;

        /// <summary>
        /// Keys carry a prefix per kind, such as "mat ", "tile", "towerdata " or "ship ", followed
        /// by a name or type.
        /// </summary>
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>
        /// On a miss, make runs inside the Engine.Prefabs() scope and its result is stored. On a
        /// hit, the stored object is cast to T, which throws if the same key was first stored as
        /// another type. If make throws, nothing is stored and the next call tries again.
        /// </summary>
        public static T Cached<T>(string key, System.Func<T> make) where T : Object
        {
            if (!cache.TryGetValue(key, out var o)) { using (Engine.Prefabs()) o = make(); cache[key] = o; }
            return (T)o;
        }

        /// <summary>
        /// One Standard-shader material per name, shared by everything that asks for that name.
        /// </summary>
        public static Material Mat(string name) { return Cached("mat " + name, () => new Material(Shader.Find("Standard")) { name = name }); }

        /// <summary>
        /// Uses sharedMaterial, so all renderers given the same name draw with the one cached
        /// material.
        /// </summary>
        static MeshRenderer Body(GameObject go, string material)
        {
            var r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = Mat(material);
            return r;
        }

        /// <summary>
        /// Size and centre are applied only when T is BoxCollider. Any other collider type is added
        /// with its defaults.
        /// </summary>
        static T Box<T>(GameObject go, Vector3 size, Vector3 center) where T : Collider
        {
            var c = go.AddComponent<T>();
            if (c is BoxCollider b) { b.size = size; b.center = center; }
            return c;
        }

        // ---- the map ----
        static GameObject TilePrefab()
        {
            return Cached("tile", () =>
            {
                var go = new GameObject("Tile");
                // Scaled 5 by 5 across, matching Scale. The collider is 0.1 deep in the tile's
                // local z.
                go.transform.localScale = new Vector3(Scale, Scale, 1);
                var tile = go.AddComponent<Tile>();
                tile.TileMaterials = new TileColor { Grid = Mat("Grid"), Green = Mat("Green"), Red = Mat("Red"), HQ = Mat("HQ") };
                Body(go, "Grid");
                go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
                return go;
            });
        }

        // A level's map, laid out by the game's own map builder as the editor runs it.
        public static GameObject LevelMap(int level)
        {
            // Creates a temporary TDGameManager and MapBuilderEditor, starts a build, then runs
            // the builder's non-public Update once through reflection. It copies the resulting
            // tiles into GridView and removes the builder and manager, so the cached root keeps
            // only GridView and the Tiles child.
            return Cached("map " + level, () =>
            {
                var root = new GameObject("Level " + level);
                var grid = root.AddComponent<GridView>();
                var tiles = new GameObject("Tiles");
                tiles.transform.SetParent(root.transform);
                var gm = new GameObject("MapBuilderManager").AddComponent<TDGameManager>();
                gm.MapScaleSize = Scale;
                var builder = root.AddComponent<MapBuilderEditor>();
                builder.MapSize = new Vector2(MapWidth, MapLength);
                builder.Gm = gm;
                builder.TilePrefab = TilePrefab();
                builder.TileParent = tiles;
                builder.StartBuildingMap = true;
                // GetMethod finds the private Update by name. If it were renamed, this returns
                // null and Invoke throws.
                typeof(MapBuilderEditor).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, null);
                // The tiles are copied into a new list before the builder that owns CurrentTiles
                // is destroyed.
                grid.Tiles = new List<Tile>(builder.CurrentTiles);
                grid.TilesMesh = tiles.GetComponentsInChildren<MeshRenderer>(true);
                Object.DestroyImmediate(builder);
                Object.DestroyImmediate(gm.gameObject);
                return root;
            });
        }

        // ---- towers ----
        public static TowerData Tower(TowerType type, int price, float damage, int health, float fireSpeed, int range)
        {
            // Cached by type alone, so a second call for the same type with other numbers returns
            // the first asset.
            return Cached("towerdata " + type, () =>
            {
                var d = ScriptableObject.CreateInstance<TowerData>();
                d.name = type.ToString();
                d.Type = type; d.Level = 1; d.Price = price;
                d.Damage = damage; d.Health = health; d.FireSpeed = fireSpeed; d.Range = range;
                d.DamageMultiplier = 1.5f; d.HealthMultiplier = 1.5f; d.UpgradePriceMultiplier = 0.5f;
                // Three upgrade levels raise damage by 25% a step, raise health by 25% truncated
                // to an int, and raise range by 10%. For GunTower (5, 100, range 20) that gives
                // 6.25/125/22, then 7.5/150/24, then 8.75/175/26. Wall health 150 gives 187 at
                // level 1.
                for (int i = 1; i <= 3; i++)
                    d.UpgradeStats.Add(new LevelStats { LevelDamage = damage * (1 + 0.25f * i), LevelHealth = (int)(health * (1 + 0.25f * i)), LevelFireSpeed = fireSpeed, LevelRange = range * (1 + 0.1f * i) });
                return d;
            });
        }

        public static List<TowerData> Towers()
        {
            // The arguments are price, damage, health, fire speed and range, in the same tower
            // order as TowerPrefabs.
            return new List<TowerData>
            {
                Tower(TowerType.Wall, 20, 0, 150, 1, 0),
                Tower(TowerType.Docks, 150, 4, 120, 1, 25),
                Tower(TowerType.GunTower, 100, 5, 100, 0.5f, 20),
                Tower(TowerType.RocketTower, 150, 15, 120, 2, 25),
                Tower(TowerType.ArtilleryTower, 200, 25, 120, 4, 35),
                Tower(TowerType.PlayerHQ, 0, 0, 500, 1, 0),
            };
        }

        public static GameObject DamageInfo()
        {
            return Cached("damageinfo", () =>
            {
                var t = new GameObject("DamageInfo", typeof(RectTransform)).AddComponent<Text>();
                // The floating damage text ignores raycasts, so it never blocks a click.
                t.raycastTarget = false;
                return t.gameObject;
            });
        }

        // A health bar: a screen-space slider that follows its object and floats damage numbers.
        static Transform HealthBar(GameObject owner, ObjectHealth health)
        {
            var bar = new GameObject("HealthBar", typeof(RectTransform));
            bar.transform.SetParent(owner.transform, false);
            bar.layer = 5;
            var slider = new GameObject("HealthSlider", typeof(RectTransform)).AddComponent<Slider>();
            slider.transform.SetParent(bar.transform, false);
            var hb = bar.AddComponent<HealthBar>();
            hb.objHealth = health;
            hb.HealthSlider = slider;
            hb.DamageInfoPrefab = DamageInfo();
            return bar.transform;
        }

        // A pooled effect: SpawnPool shows it where it is fired and takes it back once it has played.
        public static GameObject FireFX(string name = "FireFX")
        {
            // Cached per name, so "FireFX", "HitFX" and "MisFX" are three separate prefabs.
            return Cached("fx " + name, () =>
            {
                var go = new GameObject(name);
                var ps = go.AddComponent<ParticleSystem>();
                ps.duration = 0.2f; ps.lifetime = 0.2f;
                go.AddComponent<FXObject>();
                return go;
            });
        }

        // The effect an object shows as it is destroyed: off until then, gone two seconds after.
        static ObjectHealth Health(GameObject go)
        {
            // Made new for each object and not cached. Callers set Type and, where needed,
            // DestroySound and MaxHealth.
            var health = go.AddComponent<ObjectHealth>();
            var fx = new GameObject("DestroyFX");
            fx.transform.SetParent(go.transform, false);
            fx.AddComponent<ParticleSystem>().duration = 1;
            fx.AddComponent<TimedDestroy>();
            fx.SetActive(false);
            health.DestroyFX = fx;
            return health;
        }

        public static GameObject Effect(FX type)
        {
            // One cached prefab per FX value, tagged with its type through FXeffect.
            return Cached("fx " + type, () =>
            {
                var go = new GameObject(type.ToString());
                var ps = go.AddComponent<ParticleSystem>();
                ps.duration = 0.5f; ps.lifetime = 0.5f;
                go.AddComponent<FXeffect>().Type = type;
                return go;
            });
        }

        /// <summary>
        /// Shared tower setup: the component, build-state materials, fire sound and effect, health,
        /// a box collider, a carving NavMeshObstacle of the same box, and a health bar. Clip names
        /// are built from the tower name, such as "RocketTowerFire".
        /// </summary>
        static T TowerBase<T>(string name, TowerType type, int tiles, string material) where T : TowerBasis
        {
            var go = new GameObject(name);
            var tower = go.AddComponent<T>();
            tower.Type = type;
            tower.TowerTileSize = tiles;
            tower.Materials = new TowerMaterials { Standard = Mat(material), BuildAllowed = Mat("Green"), BuildNotOptimale = Mat("Yellow"), BuildNotAllowed = Mat("Red") };
            tower.FireSound = Clip(name + "Fire");
            tower.FireFX = FireFX();
            var health = Health(go);
            health.Type = ObjectType.Tower;
            health.DestroySound = Clip(name + "Destroyed");
            tower.mRenderer = Body(go, material);
            // The width is 4 (0.8 of a tile) and the height is 12. The depth is 4 per tile, so the
            // 3-tile HQ gets a 4 by 12 by 12 box. A centre at y 6 puts the base on the ground.
            var size = new Vector3(Scale * 0.8f, 12, Scale * tiles * 0.8f);
            Box<BoxCollider>(go, size, new Vector3(0, 6, 0));
            var obstacle = go.AddComponent<NavMeshObstacle>();
            obstacle.size = size; obstacle.center = new Vector3(0, 6, 0); obstacle.carving = true;
            HealthBar(go, health);
            return tower;
        }

        // The tower's reach: a trigger on the tower itself, so that TowerBasis hears who enters.
        static void Range(TowerBasis tower)
        {
            var sphere = tower.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            // The radius is 20 for every tower that calls this, whatever range its TowerData
            // holds.
            sphere.radius = 20;
        }

        static void Turret(TowerBasis tower)
        {
            // The turret pivot sits at 12.5, just above the 12-high tower box. The fire point is 1
            // higher and 2.5 forward of the pivot, so it turns with the turret.
            var turret = new GameObject("Turret");
            turret.transform.SetParent(tower.transform, false);
            turret.transform.localPosition = new Vector3(0, 12.5f, 0);
            var fire = new GameObject("FirePosition");
            fire.transform.SetParent(turret.transform, false);
            fire.transform.localPosition = new Vector3(0, 1, 2.5f);
            tower.RotationPoint = turret.transform;
            tower.FirePosition = fire.transform;
        }

        /// <summary>
        /// Two empty children that start inactive, returned for the tower's Upgrade1 and Upgrade2.
        /// </summary>
        static (GameObject, GameObject) Upgrades(TowerBasis tower)
        {
            var a = new GameObject("Upgrade1"); a.transform.SetParent(tower.transform, false); a.SetActive(false);
            var b = new GameObject("Upgrade2"); b.transform.SetParent(tower.transform, false); b.SetActive(false);
            return (a, b);
        }

        public static GameObject GunTower()
        {
            return Cached("gun", () =>
            {
                var t = TowerBase<MachineGunTower>("MachineGunTower", TowerType.GunTower, 1, "Gun");
                Range(t); Turret(t);
                (t.Upgrade1, t.Upgrade2) = Upgrades(t);
                return t.gameObject;
            });
        }

        public static GameObject RocketTower()
        {
            return Cached("rocket", () =>
            {
                var t = TowerBase<RocketTower>("RocketTower", TowerType.RocketTower, 1, "Rocket");
                Range(t); Turret(t);
                (t.Upgrade1, t.Upgrade2) = Upgrades(t);
                return t.gameObject;
            });
        }

        public static GameObject ArtilleryTower()
        {
            return Cached("artillery", () =>
            {
                var t = TowerBase<ArtilleryTower>("ArtilleryTower", TowerType.ArtilleryTower, 1, "Artillery");
                Range(t); Turret(t);
                (t.Upgrade1, t.Upgrade2) = Upgrades(t);
                var range = new GameObject("FireRange");
                range.transform.SetParent(t.transform, false);
                t.FireRange = range;
                t.RangeSprite = range.AddComponent<SpriteRenderer>();
                // A squared range of 35 * 35 = 1225, the same 35 that ArtilleryTower data gets in
                // Towers.
                t.maxSqrRange = 35 * 35;
                return t.gameObject;
            });
        }

        public static GameObject DocksUnit()
        {
            return Cached("docksunit", () =>
            {
                // The Unit tag, a kinematic rigidbody and a tall box give the docks' boats the
                // same shape of hit target as a flagship hull.
                var go = new GameObject("DocksUnit");
                go.tag = "Unit";
                var agent = go.AddComponent<NavMeshAgent>();
                agent.speed = 12; agent.radius = 0.5f;
                var health = Health(go);
                health.Type = ObjectType.DocksSoldier;
                health.MaxHealth = 40;
                var unit = go.AddComponent<global::DocksUnit>();
                Body(go, "Boat");
                // As high as the enemy shots aim, 10 over the unit.
                Box<BoxCollider>(go, new Vector3(1, 12, 2), new Vector3(0, 6, 0));
                go.AddComponent<Rigidbody>().isKinematic = true;
                return go;
            });
        }

        /// <summary>
        /// Three points on one side of the docks, one tile out. For Vector3.forward the cross
        /// product is (-1,0,0), so i = 0, 1, 2 land at (2,0,5), (0,0,5) and (-2,0,5).
        /// </summary>
        static Transform IdleSide(Transform parent, string name, Vector3 direction)
        {
            var side = new GameObject(name).transform;
            side.SetParent(parent, false);
            for (int i = 0; i < 3; i++)
            {
                var p = new GameObject(name + i).transform;
                p.SetParent(side, false);
                p.localPosition = direction * Scale + Vector3.Cross(direction, Vector3.up) * (i - 1) * 2;
            }
            return side;
        }

        public static GameObject DocksTower(bool ability = false)
        {
            // The ability flag is part of the key, so the normal docks and the support-ships docks
            // are two separate prefabs.
            return Cached("docks " + ability, () =>
            {
                var t = TowerBase<DocksTower>(ability ? "SupportShipsDocks" : "DocksTower", TowerType.Docks, 1, "Docks");
                Range(t);
                t.IsAbility = ability;
                t.MaxUnits = 3;
                t.SpawnTime = 5;
                t.UnitPrefab = DocksUnit();
                var tower = new GameObject("Tower"); tower.transform.SetParent(t.transform, false);
                t.Tower = tower;
                var spawn = new GameObject("SpawnPos").transform; spawn.SetParent(t.transform, false);
                // Units spawn 3 units ahead (0.6 of a tile).
                spawn.localPosition = new Vector3(0, 0, Scale * 0.6f);
                t.SpawnPos = spawn;
                // Each of the four sides gets three idle points, as many as MaxUnits.
                t.UnitIdlePosFront = IdleSide(t.transform, "IdleFront", Vector3.forward);
                t.UnitIdlePosBack = IdleSide(t.transform, "IdleBack", Vector3.back);
                t.UnitIdlePosLeft = IdleSide(t.transform, "IdleLeft", Vector3.left);
                t.UnitIdlePosRight = IdleSide(t.transform, "IdleRight", Vector3.right);
                return t.gameObject;
            });
        }

        static GameObject WallPart(WallType type)
        {
            // One cached model for each wall piece type, using a material of the same name.
            return Cached("wallpart " + type, () =>
            {
                var go = new GameObject("Wall" + type);
                Body(go, "Wall" + type);
                return go;
            });
        }

        public static GameObject Wall()
        {
            return Cached("wall", () =>
            {
                var t = TowerBase<Wall>("Wall", TowerType.Wall, 1, "Wall");
                var parts = new List<WallPart>();
                // WallType.None is skipped, so Walls holds one piece for each other type.
                foreach (WallType type in System.Enum.GetValues(typeof(WallType)))
                    if (type != WallType.None) parts.Add(new WallPart { Type = type, Part = WallPart(type) });
                t.Walls = parts.ToArray();
                // The wall starts showing an instance of the Side piece as a child.
                var existing = Object.Instantiate(WallPart(WallType.Side), t.transform);
                existing.name = "WallSide";
                t.ExistingWall = existing;
                return t.gameObject;
            });
        }

        public static GameObject HQ()
        {
            return Cached("hq", () =>
            {
                // The HQ is a 3-tile tower with one model per HQShip value.
                var t = TowerBase<HQTower>("HQTower", TowerType.PlayerHQ, 3, "HQ");
                foreach (HQShip ship in System.Enum.GetValues(typeof(HQShip)))
                {
                    var model = new GameObject(ship.ToString());
                    Body(model, ship.ToString());
                    t.ShipPrefabs.Add(new HQShipObject { Type = ship, Prefab = model });
                }
                t.Mrenderer = t.mRenderer;
                // Overrides the Tower type that TowerBase set.
                t.GetComponent<ObjectHealth>().Type = ObjectType.HQ;
                var agent = t.gameObject.AddComponent<NavMeshAgent>();
                agent.speed = 15; agent.radius = 2;
                // Unity does not support an enabled NavMeshAgent and NavMeshObstacle on the same
                // object, so the obstacle from TowerBase is switched off for the HQ's agent.
                t.gameObject.GetComponent<NavMeshObstacle>().enabled = false;
                var zone = new GameObject("ZoneOverlay"); zone.transform.SetParent(t.transform, false);
                t.ZoneOverlay = zone;
                var attackers = new GameObject("AttackZone");
                attackers.transform.SetParent(t.transform, false);
                // On the Ignore Raycast layer the 15-radius trigger zone does not catch raycasts
                // aimed at the map or the HQ.
                attackers.layer = IgnoreRaycast;
                var sphere = attackers.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 15;
                attackers.AddComponent<ChildTrigger>().TriggerMode = ChildIsTriggerOf.HQ;
                return t.gameObject;
            });
        }

        public static List<BuildEntry> TowerPrefabs()
        {
            // Same tower order as Towers.
            return new List<BuildEntry>
            {
                new BuildEntry(TowerType.Wall, Wall()),
                new BuildEntry(TowerType.Docks, DocksTower()),
                new BuildEntry(TowerType.GunTower, GunTower()),
                new BuildEntry(TowerType.RocketTower, RocketTower()),
                new BuildEntry(TowerType.ArtilleryTower, ArtilleryTower()),
                new BuildEntry(TowerType.PlayerHQ, HQ()),
            };
        }

        public struct BuildEntry
        {
            public TowerType Type; public GameObject Prefab;
            public BuildEntry(TowerType type, GameObject prefab) { Type = type; Prefab = prefab; }
        }

        // ---- projectiles ----
        public static GameObject Projectile(ProjectileType type, float speed)
        {
            // Cached by type alone, so the speed of the first call for a type is the one kept.
            return Cached("projectile " + type, () =>
            {
                var go = new GameObject(type.ToString());
                go.layer = ProjectileLayer;
                var p = go.AddComponent<Projectile>();
                // MaxTimeAlive is 3 for every projectile made here.
                p.Type = type; p.Speed = speed; p.MaxTimeAlive = 3;
                p.HitClip = Clip(type + "Hit");
                p.HitFX = FireFX("HitFX");
                p.MisFX = FireFX("MisFX");
                // No gravity, so shots fly straight at their set speed.
                go.AddComponent<Rigidbody>().useGravity = false;
                go.AddComponent<SphereCollider>().radius = 0.5f;
                return go;
            });
        }

        // ---- enemies ----
        public static EnemyData Enemy(EnemyType type, float speed, int damage, int health, int reward)
        {
            return Cached("enemydata " + type, () =>
            {
                var d = ScriptableObject.CreateInstance<EnemyData>();
                d.name = type.ToString();
                // AttackSpeed is 2 for every enemy, and all multipliers start at 1.
                d.Type = type; d.MovementSpeed = speed; d.Damage = damage; d.Health = health; d.CurrencyReward = reward; d.AttackSpeed = 2;
                d.DamageMultiplier = d.HealthMultiplier = d.AttackSpeedMultiplier = d.MovementSpeedMultiplier = 1;
                return d;
            });
        }

        public static List<EnemyData> Enemies()
        {
            // Light, Normal and Heavy double in damage, health and reward at each step (5/30/10,
            // 10/60/20, 20/120/40), while speed falls 8, 6, 4.
            return new List<EnemyData> { Enemy(EnemyType.Light, 8, 5, 30, 10), Enemy(EnemyType.Normal, 6, 10, 60, 20), Enemy(EnemyType.Heavy, 4, 20, 120, 40) };
        }

        public static GameObject Ship(EnemyType type)
        {
            return Cached("ship " + type, () =>
            {
                // A kinematic ship with an agent, health, a hull box the size of its model, a
                // sinking model, one turret with a muzzle flash, a looping wake, and a health bar
                // that is stored as enemyUI.
                var go = new GameObject(type + "Ship");
                go.tag = "Enemy";
                var agent = go.AddComponent<NavMeshAgent>();
                agent.radius = 1; agent.acceleration = 8;
                var health = Health(go);
                health.Type = ObjectType.Enemy;
                health.DestroySound = Clip("ShipSunk");
                var enemy = go.AddComponent<EnemyBasis>();
                enemy.Type = type;
                enemy.AttackDistance = 15;
                go.AddComponent<Rigidbody>().isKinematic = true;
                // The 2 by 2 by 5 box matches the model's x and z scale.
                Box<BoxCollider>(go, new Vector3(2, 2, 5), new Vector3(0, 1, 0));
                var model = new GameObject("Model");
                model.transform.SetParent(go.transform, false);
                model.transform.localScale = new Vector3(2, 1.5f, 5);
                var death = go.AddComponent<ShipDeath>();
                death.Ship = model.transform;
                death.MeshRenderer = Body(model, type + "Ship");
                death.SinkSpeed = 40;
                enemy.Ship = model;
                var turret = new GameObject("Turret");
                turret.transform.SetParent(go.transform, false);
                turret.transform.localPosition = new Vector3(0, 2.5f, 2);
                var turrets = turret.AddComponent<Turrets>();
                turrets.FireSound = Clip("ShipFire");
                var muzzle = new GameObject("Muzzle");
                muzzle.transform.SetParent(turret.transform, false);
                muzzle.transform.localPosition = new Vector3(0, 0.5f, 2);
                var flash = muzzle.AddComponent<ParticleSystem>();
                // The muzzle flash does not play on spawn. It is added to the turret's
                // FireParticle list.
                flash.playOnAwake = false;
                turrets.FireParticle.Add(flash);
                enemy.Turrets.Add(turrets);
                var wake = new GameObject("Wake");
                wake.transform.SetParent(go.transform, false);
                wake.AddComponent<ParticleSystem>().loop = true;
                wake.AddComponent<FXShipSpeed>();
                enemy.enemyUI = HealthBar(go, health);
                return go;
            });
        }
    }
}

namespace Start
{
    public static partial class Data
    {
        /// <summary>
        /// The layer just after BlockedTileLayer, given only to flagship tap areas.
        /// </summary>
        public const int FlagShipTapLayer = 13;

        // ---- abilities ----
        public static AbilityData Ability(Ability type, int damage, float radius)
        {
            // All multipliers are 1.2. Health 40, attack speed 1 and movement speed 12 are the
            // same for every ability.
            return Cached("abilitydata " + type, () =>
            {
                var d = ScriptableObject.CreateInstance<AbilityData>();
                d.name = type.ToString();
                d.Type = type; d.Damage = damage; d.RadiusOfEffect = radius; d.Level = 1;
                d.Health = 40; d.AttackSpeed = 1; d.MovementSpeed = 12;
                d.DamageMultiplier = d.HealthMultiplier = d.AttackSpeedMultiplier = d.MovementSpeedMultiplier = d.RadiusMultiplier = 1.2f;
                return d;
            });
        }

        public static List<AbilityData> Abilities()
        {
            // Inside Data the name Ability means the method, so the enum has to be written as
            // global::Ability.
            return new List<AbilityData> { Ability(global::Ability.Artillery, 20, 6), Ability(global::Ability.Mines, 50, 5), Ability(global::Ability.SupportShips, 5, 10) };
        }

        // The shell the artillery strike drops: a fast projectile named as Database.GetAbility matches.
        public static GameObject ArtilleryShell()
        {
            return Cached("ability artillery", () =>
            {
                var go = new GameObject(global::Ability.Artillery.ToString());
                go.layer = ProjectileLayer;
                var p = go.AddComponent<Projectile>();
                p.Type = ProjectileType.Artillery;
                var rb = go.AddComponent<Rigidbody>();
                rb.useGravity = false;
                // Continuous dynamic collision keeps a fast shell from passing through a thin
                // collider between physics steps.
                rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                go.AddComponent<SphereCollider>().radius = 1f;
                return go;
            });
        }

        public static GameObject Mine()
        {
            return Cached("ability mines", () =>
            {
                var go = new GameObject(global::Ability.Mines.ToString());
                go.AddComponent<global::Mine>().HitFX = FireFX();
                // Unity reports trigger contacts only when one side has a rigidbody, so the
                // kinematic body lets the mine trigger fire without the mine being moved by
                // physics.
                go.AddComponent<Rigidbody>().isKinematic = true;
                var sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 2;
                return go;
            });
        }

        // ---- flagships ----
        public static FlagShipData FlagShip(SelectedFlagship type, int damage, int health, float attackSpeed, float speed)
        {
            return Cached("flagshipdata " + type, () =>
            {
                var d = ScriptableObject.CreateInstance<FlagShipData>();
                d.name = type.ToString();
                d.Type = type; d.Damage = damage; d.Health = health; d.AttackSpeed = attackSpeed; d.MovementSpeed = speed;
                // Damage, health and movement speed grow by 1.2 while attack speed is multiplied
                // by 0.9.
                d.DamageMultiplier = d.HealthMultiplier = d.MovementSpeedMultiplier = 1.2f; d.AttackSpeedMultiplier = 0.9f;
                return d;
            });
        }

        public static List<FlagShipData> FlagShips()
        {
            // The arguments are damage, health, attack speed and movement speed, in the order
            // Airship, Submarine, Pirate ship. FlagShipPrefabs reads them by that index.
            return new List<FlagShipData> { FlagShip(SelectedFlagship.AirShip, 8, 150, 1, 12), FlagShip(SelectedFlagship.Submarine, 12, 200, 1.5f, 10), FlagShip(SelectedFlagship.PirateShip, 10, 250, 1.2f, 8) };
        }

        // A flagship: its hull takes the hits (tagged Unit), a larger box around it takes the taps.
        static GameObject FlagShipPrefab<T>(string name, FlagShipData data) where T : FlagShipBasis
        {
            var go = new GameObject(name);
            go.tag = "Unit";
            var agent = go.AddComponent<NavMeshAgent>();
            agent.radius = 1;
            var health = Health(go);
            health.Type = ObjectType.FlagShip;
            var ship = go.AddComponent<T>();
            // The stats are copied from the data asset onto the ship component when the prefab is
            // built.
            ship.Damage = data.Damage; ship.MaxHealth = data.Health; ship.AttackSpeed = data.AttackSpeed; ship.MovementSpeed = data.MovementSpeed;
            go.AddComponent<Rigidbody>().isKinematic = true;
            Box<BoxCollider>(go, new Vector3(3, 12, 6), new Vector3(0, 6, 0));
            var model = new GameObject("Model");
            model.transform.SetParent(go.transform, false);
            model.transform.localScale = new Vector3(3, 2, 6);
            ship.Ship = model;
            var death = go.AddComponent<ShipDeath>();
            death.Ship = model.transform;
            death.MeshRenderer = Body(model, name);
            death.SinkSpeed = 40;
            var fire = new GameObject("FirePosition");
            fire.transform.SetParent(go.transform, false);
            // High over the hull, so that its shots clear the hull wherever a target lies.
            fire.transform.localPosition = new Vector3(0, 30, 0);
            ship.FirePosition = fire.transform;
            var tap = new GameObject("TapArea");
            tap.tag = "FlagShip";
            tap.layer = FlagShipTapLayer;
            tap.transform.SetParent(go.transform, false);
            // At 4 by 14 by 7 the tap box is larger than the 3 by 12 by 6 hull, on its own layer
            // and tag.
            Box<BoxCollider>(tap, new Vector3(4, 14, 7), new Vector3(0, 7, 0));
            var range = new GameObject("Range");
            // The 20-radius range trigger is on Ignore Raycast, so taps and other raycasts pass
            // through it to the tap box.
            range.layer = IgnoreRaycast;
            range.transform.SetParent(go.transform, false);
            var sphere = range.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 20;
            range.AddComponent<ChildTrigger>().TriggerMode = ChildIsTriggerOf.FlagShip;
            return go;
        }

        public static List<GameObject> FlagShipPrefabs()
        {
            // FlagShips returns the cached data assets. Indices 0 to 2 are Airship, Submarine and
            // Pirate ship.
            var ships = FlagShips();
            return new List<GameObject>
            {
                Cached("flagship airship", () =>
                {
                    var go = FlagShipPrefab<FlagShipAirship>("Airship", ships[0]);
                    go.GetComponent<FlagShipAirship>().FxDeath = Effect(FX.BigExplotion);
                    // For the airship the fire point drops to (0,-1,0), below its hull, in place
                    // of the 30-high point that FlagShipPrefab sets.
                    go.GetComponent<FlagShipAirship>().FirePosition.localPosition = new Vector3(0, -1, 0);
                    return go;
                }),
                Cached("flagship submarine", () => FlagShipPrefab<FlagShipSubmarine>("Submarine", ships[1])),
                Cached("flagship pirate", () => FlagShipPrefab<FlagShipPirate>("PirateShip", ships[2])),
            };
        }
    }
}
