/*
 * Builds the battle scene in code: the Scenes methods create objects, canvases and components
 * through the Build helpers and wire their fields and button listeners by hand. Core applies
 * physics and navmesh settings and sets up the cameras, input, pools, HUD, build and ability
 * menus, flagships, spawner and game manager, then returns the parts the tutorial points at.
 * TDessentials runs Core without the tutorial, and GameScene adds the sea, ground and shores.
 * Strip and AtEdge place buttons by their anchors, so the layout keeps to the screen's corners and
 * edges.
 */
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    public static partial class Scenes
    {
        // Lays out buttons in a row or a column from a corner of the screen, away from the map:
        // the first at 'first' from the corner, each next one 'step' further.
        sealed class Strip
        {
            readonly RectTransform rt;
            readonly Vector2 corner, step;
            /// <summary>
            /// Where the next placed element goes; each call to Place moves it on by step.
            /// </summary>
            Vector2 at;
            public Strip(string name, Transform parent, Vector2 corner, Vector2 first, Vector2 step)
            {
                // Every element of the strip is reparented under this one panel.
                rt = Panel(name, parent);
                this.corner = corner; this.step = step; at = first;
            }
            public RectTransform Place(Component c)
            {
                // The cast needs a UI element with a RectTransform; any other Transform throws.
                var t = (RectTransform)c.transform;
                // Passing false keeps the local values, so the anchors and position set next
                // decide where the element lands.
                t.SetParent(rt, false);
                // Both anchors on the corner pin the element to that point, so anchoredPosition is
                // its offset from the corner.
                t.anchorMin = t.anchorMax = corner;
                // Every strip element is 90 by 90 units whatever it holds, so a step of 100 leaves
                // a 10-unit gap between elements.
                t.sizeDelta = new Vector2(90, 90);
                t.anchoredPosition = at;
                // Example: TopBar starts at (60, -50) and steps by (0, -100), so Header sits at y
                // -50, Gold at -150, and ViewButton, its sixth element, at -550.
                at += step;
                return t;
            }
            /// <summary>
            /// The order of calls on a strip is the order of its elements on screen.
            /// </summary>
            public Button Button(string name, string label = null) { var b = Build.Button(name, rt, label); Place(b); return b; }
            public Text Text(string name, string text = "") { var t = Build.Text(name, rt, text); Place(t); return t; }
        }

        // Puts a button at an edge of the screen: 'pivot' says which of its sides 'x' is measured to.
        static RectTransform AtEdge(Button b, Vector2 anchor, Vector2 pivot, Vector2 at)
        {
            var t = (RectTransform)b.transform;
            t.anchorMin = t.anchorMax = anchor;
            t.pivot = pivot;
            t.anchoredPosition = at;
            return t;
        }

        /// <summary>
        /// The plain battle runs Core without the tutorial flag and leaves its returned parts
        /// unused.
        /// </summary>
        static void TDessentials() { Core(false); }

        // What the tutorial's steps point at.
        sealed class CoreParts
        {
            /// <summary>
            /// The HUD canvas, parent of every HUD element built in Core.
            /// </summary>
            public Transform Hud;
            public TDGameInfo Info;
            public TowerBuildMenu Build;
            public TowerBuildTouch Touch;
            public AbilityUI Abilities;
        }

        // The battle's core: game manager and spawner, input, cameras, HUD, build menu and pools.
        static CoreParts Core(bool tutorial)
        {
            // Raycasts and other physics queries skip trigger colliders, so the map-wide
            // ShipsOnMapTrigger and the FireRange sphere don't block them.
            Physics.queriesHitTriggers = false;
            // Projectiles pass through tiles, blocked tiles, flagship tap areas, the ground and
            // each other.
            Physics.IgnoreLayerCollision(Data.ProjectileLayer, Data.TileLayer);
            Physics.IgnoreLayerCollision(Data.ProjectileLayer, Data.BlockedTileLayer);
            Physics.IgnoreLayerCollision(Data.ProjectileLayer, Data.FlagShipTapLayer);
            Physics.IgnoreLayerCollision(Data.ProjectileLayer, Data.ProjectileLayer);
            Physics.IgnoreLayerCollision(Data.ProjectileLayer, Data.GroundLayer);
            NavMesh.Extent = 200;
            // Each cell is half a map tile across.
            NavMesh.CellSize = Data.Scale / 2;
            // UI buttons receive input only through an EventSystem.
            Add<EventSystem>("EventSystem");

            var cameraObject = Obj("Main Camera");
            // The MainCamera tag is what makes Camera.main return this camera.
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioSource>();
            var views = Obj("CameraViews");
            Transform View(string name, Vector3 position, Vector3 euler)
            {
                var v = Obj(name, views.transform).transform;
                v.position = position; v.eulerAngles = euler;
                return v;
            }
            // This is the start pose: 80 up and pitched 70 degrees down. The left and right views
            // sit on either side of the map and turn 30 degrees toward its middle.
            var middle = View("MiddleActionView", new Vector3(22.5f, 80, -10), new Vector3(70, 0, 0));
            cameraObject.transform.position = middle.position;
            cameraObject.transform.rotation = middle.rotation;
            cameraObject.AddComponent<TouchCamera>().OverrideForTouch = true;
            var view = cameraObject.AddComponent<ChangeCameraView>();
            view.MiddleActionViewPos = middle;
            view.LeftActionViewPos = View("LeftActionView", new Vector3(-10, 80, 0), new Vector3(70, 30, 0));
            view.RightActionViewPos = View("RightActionView", new Vector3(55, 80, 0), new Vector3(70, -30, 0));
            view.CameraHeight = 80;
            view.MoveTime = 1;

            // A second camera on a rig: the rig moves, and its Hinge child and the lens under the
            // Hinge are handed to CameraMovement. The lens camera starts disabled.
            var rig = Obj("FreeCamera");
            rig.tag = "PlayerCamera";
            rig.transform.position = new Vector3(22.5f, 0, 30);
            var hinge = Obj("Hinge", rig.transform);
            var freeCamera = Obj("FreeCameraLens", hinge.transform);
            freeCamera.AddComponent<Camera>().enabled = false;
            var movement = rig.AddComponent<CameraMovement>();
            movement.hinge = hinge.transform;
            movement.cameraObject = freeCamera.transform;
            movement.moveSpeed = Vector2.one * 30;
            // CameraManager on the main camera is linked to the rig's movement.
            cameraObject.AddComponent<CameraManager>().cameramovement = movement;

            var input = Obj("InputManager");
            input.AddComponent<InputManager>().ForceTouch = true;
            input.AddComponent<InputActions>();
            var astar = Obj("MapManager");
            astar.AddComponent<AstarPath>();
            astar.AddComponent<MapManager>();

            var pool = Add<SpawnPool>("SpawnPool");
            pool.transform.position = new Vector3(0, -100, 0);
            pool.BulletPrefab = Data.Projectile(ProjectileType.Bullets, 80);
            pool.RocketPrefab = Data.Projectile(ProjectileType.Rocket, 50);
            pool.EnemyPrefabs = new EnemyPrefabs();
            pool.EnemyPrefabs.LightPrefabs.Add(Data.Ship(EnemyType.Light));
            pool.EnemyPrefabs.NormalPrefabs.Add(Data.Ship(EnemyType.Normal));
            pool.EnemyPrefabs.HeavyPrefabs.Add(Data.Ship(EnemyType.Heavy));

            var start = Obj("HQStartPos");
            start.tag = "HQStartPos";
            start.transform.position = new Vector3(20, 0, -90);
            var dock = Obj("HQObsticale");
            dock.tag = "HQObsticale";
            dock.transform.position = new Vector3(20, 0, 0);
            var dockObstacle = dock.AddComponent<NavMeshObstacle>();
            // The dock obstacle is three tiles wide and one deep, at z 0, which is 90 units ahead
            // of HQStartPos at z -90.
            dockObstacle.size = new Vector3(Data.Scale * 3, 4, Data.Scale);

            var onMap = Obj("ShipsOnMapTrigger");
            onMap.layer = Data.IgnoreRaycast;
            // Centred on the map: for example, 9 tiles of size 4 give x = 8 * 4 / 2 = 16, midway
            // between tile centres 0 and 32. The box is 9 * 4 = 36 wide, so it reaches half a tile
            // past both.
            onMap.transform.position = new Vector3((Data.MapWidth - 1) * Data.Scale / 2, 0, (Data.MapLength - 1) * Data.Scale / 2);
            var onMapBox = onMap.AddComponent<BoxCollider>();
            onMapBox.isTrigger = true;
            onMapBox.size = new Vector3(Data.MapWidth * Data.Scale, 10, Data.MapLength * Data.Scale);
            onMap.AddComponent<ShipsOnMapTrigger>();

            var healthBars = Canvas("HealthBarCanvas", null, 1);
            var hud = Canvas("HUD", null, 10);
            var touch = Panel("TouchPanel", hud.transform);
            touch.gameObject.layer = 0;
            // A clear Image still takes raycasts, so the panel catches taps on the bare HUD. It is
            // made before the other HUD elements and lies under them, so their buttons get their
            // own taps first.
            touch.gameObject.AddComponent<Image>().color = Color.clear;
            touch.gameObject.AddComponent<MissionMapTouchPanel>();

            // Down the left edge: the battle's info, the view and the speeds. Down the right: Start
            // and the next wave, which slide in from off the screen.
            var top = new Strip("TopBar", hud.transform, new Vector2(0, 1), new Vector2(60, -50), new Vector2(0, -100));
            var info = hud.gameObject.AddComponent<TDGameInfo>();
            info.Header = (RectTransform)top.Text("Header", "").transform;
            info.Currency = top.Text("Gold");
            info.HQHealth = top.Text("HQHealth");
            info.WaveInfo = top.Text("Wave");
            info.CameraViewInfo = top.Text("CameraView", info.CameraTopView);
            info.StartButton = Button("StartButton", hud.transform, "Start");
            info.StartButton.onClick.AddListener(info.StartGame);
            // Anchored at the top-right with its left side as pivot, x -100 puts Start's left edge
            // 100 units inside the right edge, 240 below the top. Next wave, at x 0, starts with
            // its left edge on the screen's edge, fully outside the screen.
            AtEdge(info.StartButton, Vector2.one, new Vector2(0, 0.5f), new Vector2(-100, -240));
            var early = Button("NextWaveButton", hud.transform, "Next wave");
            early.onClick.AddListener(info.SpawnNextWaveEarly);
            info.NextWaveEarlyButton = AtEdge(early, Vector2.one, new Vector2(0, 0.5f), new Vector2(0, -240));
            var viewButton = top.Button("ViewButton", "View");
            viewButton.onClick.AddListener(() => info.ChangeCameraView(false));
            // The rotate buttons stand at the left and right edges and slide off them in the top view.
            var left = Button("RotateLeftButton", hud.transform, "<");
            left.onClick.AddListener(() => info.ChangeCameraRotation(true));
            var right = Button("RotateRightButton", hud.transform, ">");
            right.onClick.AddListener(() => info.ChangeCameraRotation(false));
            // Each rotate button is pivoted on the side that meets its edge, so x 0 sets it flush
            // with the left or right edge, 290 below the middle.
            info.CameraRotateLeftBtn = AtEdge(left, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(0, -290));
            info.CameraRotateRightBtn = AtEdge(right, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(0, -290));
            info.FaseinfoObj = Panel("FaseInfoPanel", hud.transform, false).gameObject;
            info.FaseinfoObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            info.FaseInfo = Text("FaseInfo", info.FaseinfoObj.transform);
            info.WaveStartSound = hud.gameObject.AddComponent<AudioSource>();
            info.SpawnPosIcon = Obj("SpawnPosIcon", hud.transform);

            var speed = hud.gameObject.AddComponent<GameSpeed>();
            speed.SpeedSettings = new GameSpeed.GameSpeedConfig { Speed1 = 1, Speed2 = 2, Speed3 = 3 };
            // SpeedBar is a second column 100 units right of TopBar, with the same start height
            // and step.
            var speeds = new Strip("SpeedBar", hud.transform, new Vector2(0, 1), new Vector2(160, -50), new Vector2(0, -100));
            (Button, Image, Image) SpeedButton(string name, string label)
            {
                var b = speeds.Button(name, label);
                // The state images ignore raycasts, so taps on them reach the button they sit on.
                var on = Image(name + "Active", b.transform); on.raycastTarget = false;
                var off = Image(name + "UnActive", b.transform); off.raycastTarget = false; off.enabled = false;
                // Every speed button starts with its UnActive image shown and its Active image
                // hidden.
                on.enabled = false; off.enabled = true;
                return (b, on, off);
            }
            (speed.PauseBtn, speed.PauseActive, speed.PauseUnActive) = SpeedButton("PauseButton", "||");
            (speed.GameSpeedBtn1, speed.GS1Active, speed.GS1UnActive) = SpeedButton("Speed1Button", "1x");
            (speed.GameSpeedBtn2, speed.GS2Active, speed.GS2UnActive) = SpeedButton("Speed2Button", "2x");
            (speed.GameSpeedBtn3, speed.GS3Active, speed.GS3UnActive) = SpeedButton("Speed3Button", "3x");
            // Resume is SpeedBar's fifth element, at y -450, below Pause and the three speeds.
            speeds.Button("ResumeButton", "Resume").onClick.AddListener(speed.UnPauze);

            // TowerBar runs rightward from the bottom-left corner: the first element sits at (60,
            // 50), and each next one 100 units further right.
            var bottom = new Strip("TowerBar", hud.transform, Vector2.zero, new Vector2(60, 50), new Vector2(100, 0));
            // The handle takes the first slot, so the tower buttons start at x 160.
            info.TowerUIRect = (RectTransform)bottom.Text("TowerBarHandle").transform;
            var build = hud.gameObject.AddComponent<TowerBuildMenu>();
            foreach (var entry in Data.TowerPrefabs())
            {
                // Every prefab, the HQ's included, is listed for the build menu; only the HQ's
                // button is skipped.
                build.TowerPrefabs.Add(new TowerBuildMenu.TowerObjectData { Type = entry.Type, Prefab = entry.Prefab });
                // The HQ sails in and docks by itself: it has no build button.
                if (entry.Type == TowerType.PlayerHQ) continue;
                var b = bottom.Button(entry.Type + "Button", entry.Type.ToString());
                // Declared inside the loop, so each listener keeps its own tower type.
                int type = (int)entry.Type;
                b.onClick.AddListener(() => build.CanBuildTower(type));
                build.BuildButtons.Add(b);
            }
            // Towers, Test build and Test destroy follow the tower buttons: with N tower buttons,
            // Towers sits at x 160 + 100N.
            bottom.Button("TowersButton", "Towers").onClick.AddListener(() => info.OpenTowerMenu());
            var tests = hud.gameObject.AddComponent<ButtonEvent>();
            bottom.Button("TestBuildButton", "Test build").onClick.AddListener(tests.BuildTowerEvent);
            bottom.Button("TestDestroyButton", "Test destroy").onClick.AddListener(tests.DestroyTowerEvent);

            var touchMenu = Panel("TowerBuildTouch", hud.transform, false);
            touchMenu.sizeDelta = Vector2.zero;
            // The menu is a zero-size point at the bottom-left anchor, so each touch button's
            // anchoredPosition is an offset from that one point.
            touchMenu.anchorMin = touchMenu.anchorMax = Vector2.zero;
            var buildTouch = touchMenu.gameObject.AddComponent<TowerBuildTouch>();
            Button TouchButton(string name, string label, Vector2 offset)
            {
                var b = Button(name, touchMenu, label);
                var rt = (RectTransform)b.transform;
                rt.sizeDelta = new Vector2(60, 60);
                rt.anchoredPosition = offset;
                return b;
            }
            // Buttons share spots: OK and Upgrade at (220, 0), X and Sell at (-220, 0), R and Aim
            // at (0, -220), with Row alone at (220, -220).
            buildTouch.ConfirmBtn = TouchButton("ConfirmButton", "OK", new Vector2(220, 0));
            buildTouch.ConfirmBtn.onClick.AddListener(() => buildTouch.PlaceTower(true));
            buildTouch.RemoveBtn = TouchButton("CancelButton", "X", new Vector2(-220, 0));
            buildTouch.RemoveBtn.onClick.AddListener(() => buildTouch.PlaceTower(false));
            buildTouch.RotateBtn = TouchButton("RotateButton", "R", new Vector2(0, -220));
            buildTouch.RotateBtn.onClick.AddListener(buildTouch.RotateObject);
            buildTouch.RowBtn = TouchButton("RowButton", "Row", new Vector2(220, -220));
            buildTouch.RowBtn.onClick.AddListener(buildTouch.Buildrow);
            buildTouch.Upgrade = TouchButton("UpgradeButton", "", new Vector2(220, 0));
            // Upgrade passes 1 and Sell passes 2 to the same UpgradeOptions handler.
            buildTouch.Upgrade.onClick.AddListener(() => buildTouch.UpgradeOptions(1));
            buildTouch.Sell = TouchButton("SellButton", "Sell", new Vector2(-220, 0));
            buildTouch.Sell.onClick.AddListener(() => buildTouch.UpgradeOptions(2));
            buildTouch.FireRange = TouchButton("FireRangeButton", "Aim", new Vector2(0, -220));
            buildTouch.FireRange.onClick.AddListener(buildTouch.ArtilleryFireRange);
            // The build menu gets the rig object itself, not its CameraMovement component.
            build.cameraMovement = rig;

            var abilityUI = Abilities(hud.transform);
            var flagships = Add<FlagShipManager>("FlagShipManager");
            flagships.MovePos = Obj("FlagShipMovePos");
            flagships.MovePos.transform.position = new Vector3(40, 1, 10);
            Obj("Marker", flagships.MovePos.transform).AddComponent<SpriteRenderer>().enabled = false;

            var manager = Obj("GameManager");
            var spawner = manager.AddComponent<TDSpawnerEndless>();
            spawner.UI = healthBars.gameObject;
            spawner.SpawnBackDistance = 60;
            spawner.StartWeight = 3; spawner.WeightIncreasePerLevel = 1; spawner.ExponentialWeightIncrease = 0.25f; spawner.StatsIncreasePerLevel = 5;
            spawner.MiniWaveUnder10 = 3; spawner.MiniWaveUnder20 = 5; spawner.MiniWaveAbove20 = 8;
            spawner.MaxWaveTime = 45; spawner.AllowNextWaveEarlyTime = 10;
            spawner.Enemies = new[]
            {
                new TDSpawnerEndless.EndlessEnemy { Type = EnemyType.Light, StartLevel = 0, Weight = 1, WaveTimeToAdd = 6, SpawnInterval = 1 },
                new TDSpawnerEndless.EndlessEnemy { Type = EnemyType.Normal, StartLevel = 2, Weight = 2, WaveTimeToAdd = 8, SpawnInterval = 1 },
                new TDSpawnerEndless.EndlessEnemy { Type = EnemyType.Heavy, StartLevel = 4, Weight = 4, WaveTimeToAdd = 10, SpawnInterval = 2 },
            };
            var gm = manager.AddComponent<TDGameManager>();
            gm.MapScaleSize = Data.Scale;
            // The tile count and size come from the same Data values used for the map trigger and
            // the ground.
            gm.mapSize = new Vector2(Data.MapWidth, Data.MapLength);
            gm.MapParent = Obj("MapParent").transform;
            gm.FlagShipSpawnPos = Obj("FlagShipSpawnPos").transform;
            // Flagships spawn at z -10 and first move to z 10, the point FlagShipManager.MovePos
            // uses, but at height 0 instead of 1.
            gm.FlagShipSpawnPos.position = new Vector3(40, 0, -10);
            gm.FlagShipFirstMovePos = Obj("FlagShipFirstMovePos").transform;
            gm.FlagShipFirstMovePos.position = new Vector3(40, 0, 10);
            // In Core, tutorial is used only for this flag.
            gm.Tutorial = tutorial;
            return new CoreParts { Hud = hud.transform, Info = info, Build = build, Touch = buildTouch, Abilities = abilityUI };
        }

        // The HQ's ability menu: its buttons and counts, the range marker, and the abilities.
        static AbilityUI Abilities(Transform hud)
        {
            var menu = Panel("AbilityMenu", hud, false);
            menu.sizeDelta = Vector2.zero;
            var ui = menu.gameObject.AddComponent<AbilityUI>();
            Button AbilityButton(string name, string label, Vector2 at)
            {
                var b = Button(name, menu, label);
                ((RectTransform)b.transform).anchoredPosition = at;
                return b;
            }
            // In a column at the right, off the map.
            ui.ArtilleryStrike = AbilityButton("ArtilleryStrikeButton", "Artillery", new Vector2(740, 150));
            // The three stocked abilities pass 1, 2 and 3 to CanUseAbility; the ship ability has
            // its own handler.
            ui.ArtilleryStrike.onClick.AddListener(() => ui.CanUseAbility(1));
            ui.Mines = AbilityButton("MinesButton", "Mines", new Vector2(740, 50));
            ui.Mines.onClick.AddListener(() => ui.CanUseAbility(2));
            ui.SupportShips = AbilityButton("SupportShipsButton", "Support", new Vector2(740, -50));
            ui.SupportShips.onClick.AddListener(() => ui.CanUseAbility(3));
            ui.ShipAbility = AbilityButton("ShipAbilityButton", null, new Vector2(740, -150));
            ui.ShipAbility.onClick.AddListener(ui.CanUseShipAbility);
            // Each count or cooldown text is a child of its button.
            ui.artillertyAmountText = Text("ArtilleryCount", ui.ArtilleryStrike.transform);
            ui.minesAmountText = Text("MinesCount", ui.Mines.transform);
            ui.supportShipsAmountText = Text("SupportShipsCount", ui.SupportShips.transform);
            ui.ShipAbilityText = Text("ShipAbilityCooldown", ui.ShipAbility.transform);
            ui.ShipAbilityImage = ui.ShipAbility.image;
            ui.ShipAbilityNotification = Text("ShipAbilityReady", menu, "Ship ability ready").gameObject;
            // Each HQ ship is paired with one ability, whose sprite is found by the ability's
            // name, and every pair has a cooldown of 30.
            var abilities = new[] { (HQShip.Hiryu, HQAbility.AirStrike), (HQShip.Enterprise, HQAbility.Repair), (HQShip.Lexington, HQAbility.Turret) };
            foreach (var (ship, ability) in abilities)
                ui.AbilityDataHQ.Add(new HQAbilityData { Type = ship, Ability = ability, AbilityImage = Sprite(ability.ToString()), CoolDownTime = 30 });

            var range = Obj("FireRange", menu);
            range.layer = Data.IgnoreRaycast;
            var sphere = range.AddComponent<SphereCollider>();
            // The sphere is a trigger, and triggers are off for queries, so raycasts pass through
            // this unit-radius sphere.
            sphere.isTrigger = true;
            sphere.radius = 1;
            range.AddComponent<ChildTrigger>().TriggerMode = ChildIsTriggerOf.Ability;
            ui.FireRange = range;

            Obj("Artillery", menu).AddComponent<AbilityArtillery>().Type = Ability.Artillery;
            Obj("Mines", menu).AddComponent<AbilityMines>().Type = Ability.Mines;
            var support = Obj("SupportShips", menu).AddComponent<AbilitySupportShips>();
            support.Type = Ability.SupportShips;
            support.Radius = 10;
            support.DocksTower = Data.DocksTower(true);
            support.UnitPrefab = Data.DocksUnit();
            support.RangeSupportships = Obj("SupportShipsRange", menu);
            return ui;
        }

        // The level's surroundings: sea and shores, themed by level.
        static void GameScene()
        {
            var island = Add<IslandObjects>("IslandObjects");
            island.GrassLevel = Data.Mat("Grass"); island.IceLevel = Data.Mat("Ice"); island.DesertLevel = Data.Mat("Desert");
            island.WaterGrassLevel = Data.Mat("WaterGrass"); island.WaterIceLevel = Data.Mat("WaterIce"); island.WaterDesertLevel = Data.Mat("WaterDesert");
            island.seaMesh = Obj("Sea", island.transform).AddComponent<MeshRenderer>();
            // The sea starts with the grass level's water material, as the shores start with
            // grass.
            island.seaMesh.sharedMaterial = island.WaterGrassLevel;
            // The ground under the map, untagged: a tap off the tiles hits it.
            var ground = Obj("Ground", island.transform);
            ground.layer = Data.GroundLayer;
            // The ground is centred under the map like ShipsOnMapTrigger but 1 unit down, with a
            // fixed 400 by 400 box whatever the map's size.
            ground.transform.position = new Vector3((Data.MapWidth - 1) * Data.Scale / 2, -1, (Data.MapLength - 1) * Data.Scale / 2);
            ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
            // The shores on both sides of the map: the ships sail only between them.
            for (int i = 0; i < 2; i++)
            {
                var shore = Obj("Shore" + i, island.transform).AddComponent<MeshRenderer>();
                shore.sharedMaterial = island.GrassLevel;
                // Shore 0 is centred at x -52.5 and shore 1 at MapWidth * Scale + 47.5. With
                // 100-wide obstacles, their inner edges fall at -2.5 and MapWidth * Scale - 2.5.
                shore.transform.position = new Vector3(i == 0 ? -52.5f : Data.MapWidth * Data.Scale + 47.5f, 0, 0);
                var land = shore.gameObject.AddComponent<NavMeshObstacle>();
                land.size = new Vector3(100, 10, 400);
                island.BordersMesh.Add(shore);
            }
        }
    }
}
