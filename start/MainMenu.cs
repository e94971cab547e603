/*
 * Builds the whole main menu scene in code: a menu camera, a canvas carrying MenuManager and the
 * other menu components, and one page and one tab button for each entry of Tabs. The helper
 * methods then fill those pages with the mission map, the two shops, the audio sliders, the test
 * buttons and the daily page. MainMenu is the entry point and calls each helper once. Several
 * links are made by list position, so the order of Tabs and of each shop's item array decides
 * which button is wired to which handler. StatBars is the one helper that both shops use.
 */
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel.Audio;
using static Start.Build;

namespace Start
{
    public static partial class Scenes
    {
        // Each tab of the main menu, as MenuManager's CurrentMenu numbers it.
        static readonly CurrentMenu[] Tabs = { CurrentMenu.Play, CurrentMenu.Shop, CurrentMenu.FlagShip, CurrentMenu.TowerUpgrades, CurrentMenu.Options, CurrentMenu.DailySpin, CurrentMenu.Tutorial };

        static void MainMenu()
        {
            // Unity UI only gets clicks and drags through an EventSystem in the scene, so without
            // it none of the buttons below would respond.
            Add<EventSystem>("EventSystem");
            var cameraObject = Obj("MenuCamera");
            // The MainCamera tag is what Camera.main looks up.
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            // The camera sits 300 units up and, at the 60 degree pitch below, looks down and
            // forward onto the island grid that MissionMap lays out around the origin.
            cameraObject.transform.position = new Vector3(0, 300, -100);
            cameraObject.transform.eulerAngles = new Vector3(60, 0, 0);
            var menuCamera = cameraObject.AddComponent<MenuCamera>();
            // The drag runs from the first row of islands (z 0) to the last (z 360) in the view.
            menuCamera.StartPos = new Vector3(0, 300, -175);
            menuCamera.EndPos = new Vector3(0, 300, 190);
            // These are the same drag values the mission map camera gets in MissionMap.
            menuCamera.DRAGMULTIPLIER = 100;
            menuCamera.DRAG_MAX = 50;

            var canvas = Canvas("MenuCanvas");
            var ui = Obj("UIMenuManager").AddComponent<UIMenuManager>();
            var manager = canvas.gameObject.AddComponent<MenuManager>();
            manager.MCamera = menuCamera;
            // A gold colour for the text of the selected tab.
            manager.BtnTextSelectedColor = new Color32(255, 200, 0, 255);
            var select = canvas.gameObject.AddComponent<MissionSelectUI>();
            var currency = canvas.gameObject.AddComponent<MenuCurrencyInfo>();
            currency.InGameCurrenctText = Text("Currency", canvas.transform);

            var tabBar = Panel("Tabs", canvas.transform, false);
            var pages = new Dictionary<CurrentMenu, RectTransform>();
            // Each pass makes a page, a tab button and a MenuObjects entry, so manager.Menus ends
            // up in the same order as Tabs. The index lookups after the loop depend on that order.
            foreach (var tab in Tabs)
            {
                var page = Panel(tab + "Menu", canvas.transform);
                pages[tab] = page;
                var button = Button(tab + "Tab", tabBar, tab.ToString());
                // For the Shop tab this is (int)CurrentMenu.Shop. The lambda passes that number to
                // ChangeMenu.
                int number = (int)tab;
                // The Tutorial tab gets no ChangeMenu handler. Its button is stored as
                // CloseTutorial below, and like every other tab it still plays the click sound.
                if (tab != CurrentMenu.Tutorial) button.onClick.AddListener(() => manager.ChangeMenu(number));
                button.onClick.AddListener(() => manager.PlayUISound((int)UISounds.Click));
                manager.Menus.Add(new MenuObjects
                {
                    Menu = tab, MenuObject = page.gameObject, MenuButton = button, BtnText = button.GetComponentInChildren<Text>(),
                    Selected = Image(tab + "Selected", button.transform), UnSelected = Image(tab + "UnSelected", button.transform)
                });
            }
            // Tabs always holds Tutorial, so Find returns an entry here and does not return null.
            manager.CloseTutorial = manager.Menus.Find(m => m.Menu == CurrentMenu.Tutorial).MenuButton;
            // Indices 0 to 3 are Play, Shop, FlagShip and TowerUpgrades, following the order of
            // Tabs. If Tabs is reordered, these four lines and the four listeners below attach to
            // the wrong tabs.
            select.MapButton = manager.Menus[0].MenuButton.image;
            select.AbilityShop = manager.Menus[1].MenuButton.image;
            select.FlagShipButton = manager.Menus[2].MenuButton.image;
            select.TowerUpgradeButton = manager.Menus[3].MenuButton.image;
            manager.Menus[0].MenuButton.onClick.AddListener(select.ColorMapButton);
            manager.Menus[1].MenuButton.onClick.AddListener(select.ColorAbilityButton);
            manager.Menus[2].MenuButton.onClick.AddListener(select.ColorFlagShipButton);
            manager.Menus[3].MenuButton.onClick.AddListener(select.ColorTowerButton);
            // Registers the whole canvas with UIMenuManager as the MainMenu scene object.
            ui.MenuDataInspector.Add(new UIMenuManager.Menu { Type = MenuType.MainMenu, MenuSceneObject = canvas.gameObject });
            manager.HouseAdsWindow = Panel("HouseAds", canvas.transform).gameObject;
            // The house ads window is built but starts hidden.
            manager.HouseAdsWindow.SetActive(false);

            // The mission map needs the Play page, the camera and the manager. The
            // MenuMissionManager it returns is shared by MenuManager and MenuCamera.
            manager.MissionManager = MissionMap(pages[CurrentMenu.Play], menuCamera, manager);
            menuCamera.MissionManager = manager.MissionManager;

            AbilityShop(pages[CurrentMenu.Shop]);
            FlagShipShop(pages[CurrentMenu.FlagShip]);

            // The Options page holds the audio sliders and a column of test buttons.
            var options = pages[CurrentMenu.Options];
            AudioSettings(options);
            // MainMenuManager exists here only to give the test level button its LoadTestLevel
            // handler.
            var loader = canvas.gameObject.AddComponent<MainMenuManager>();
            Button("TestLevelButton", options, loader.LoadTestLevel, "Test level");
            var testLoader = Obj("LoadInSceneForTest", options);
            // The loader object starts inactive, so LoadInSceneForTest's Awake, OnEnable and Start
            // run only when the button below activates it.
            testLoader.SetActive(false);
            testLoader.AddComponent<LoadInSceneForTest>();
            Button("TestSceneButton", options, () => testLoader.SetActive(true), "Test scene");
            var tutorialLoader = Obj("LoadInTutorial", options);
            tutorialLoader.SetActive(false);
            // Same pattern as the test scene loader: activating the object is what starts the
            // tutorial load, and this is the scene name it is given.
            tutorialLoader.AddComponent<LoadInTutorial>().scenename = "TutorialScene";
            Button("TutorialSceneButton", options, () => tutorialLoader.SetActive(true), "Tutorial scene");
            Button("StartMenuButton", options, manager.LoadStartMenu, "Title screen");
            var tester = Obj("TesterMode", options);
            tester.AddComponent<TesterMode>().ModeText = Text("TesterModeText", tester.transform);
            // Deactivated after its text is set, so TesterMode only wakes when the Test mode
            // button is pressed.
            tester.SetActive(false);
            Button("TestModeButton", options, () => tester.SetActive(true), "Test mode");
            // Each of the five buttons is labelled with a level number and is stored in the
            // matching Lvl field of ChangeUnlockedLevels.
            var unlock = options.gameObject.AddComponent<ChangeUnlockedLevels>();
            unlock.Lvl4 = Button("UnlockLevel4", options, "4");
            unlock.Lvl5 = Button("UnlockLevel5", options, "5");
            unlock.Lvl10 = Button("UnlockLevel10", options, "10");
            unlock.Lvl20 = Button("UnlockLevel20", options, "20");
            unlock.Lvl30 = Button("UnlockLevel30", options, "30");
            // Placed at the scene root, not under the options page. Its button only raises the
            // ResetPP flag and calls no method.
            var reset = Obj("ResetPlayerPrefs").AddComponent<ResetPlayerPrefs>();
            Button("ResetPlayerPrefsButton", options, () => reset.ResetPP = true, "Reset");

            // The curtains are created on the canvas after every page has been built.
            Transition(canvas.transform);
            // Daily receives the canvas, the DailySpin page and the options page.
            Daily(canvas, pages[CurrentMenu.DailySpin], options);
        }

        /// <summary>
        /// Makes one MenuShopShowStats panel for each stat passed in, each with five bar images,
        /// and returns them in argument order. For example, Damage and Range give two entries of
        /// five bars each. An empty argument list returns an empty list.
        /// </summary>
        static List<MenuShopShowStats> StatBars(Transform parent, params StatToShow[] stats)
        {
            var list = new List<MenuShopShowStats>();
            foreach (var stat in stats)
            {
                var bars = Panel(stat + "Bars", parent, false).gameObject.AddComponent<MenuShopShowStats>();
                bars.Stat = stat;
                for (int i = 0; i < 5; i++) bars.Bars.Add(Image(stat + "Bar" + i, bars.transform));
                list.Add(bars);
            }
            return list;
        }

        /// <summary>
        /// Adds MenuShopAbility to the Shop page and one button and AbilityPurchaseObject for each
        /// ability, in the order Artillery, Mines, Support ships. After that come the stat bars,
        /// the detail texts, and the buy, previous and next buttons. Its costs are 100, 150 and
        /// 200.
        /// </summary>
        static void AbilityShop(Transform page)
        {
            var shop = page.gameObject.AddComponent<MenuShopAbility>();
            shop.AbilitySelectedColor = new Color32(255, 200, 0, 255);
            var abilities = new[] { (Ability.Artillery, "Artillery", 100, "Shells rain on the ships in the marked circle."), (Ability.Mines, "Mines", 150, "Mines sink the ships that sail onto them."), (Ability.SupportShips, "Support ships", 200, "Boats from a dock hold and hit the ships.") };
            foreach (var (ability, label, cost, info) in abilities)
            {
                var button = Button(ability + "Ability", page, label);
                shop.AbilitysData.Add(new AbilityPurchaseObject
                {
                    ability = ability, AbilityButton = button, Cost = cost, AbilityName = label, AbilityInformation = info,
                    Selected = Image(ability + "Selected", button.transform), UnSelected = Image(ability + "UnSelected", button.transform),
                    AbilityImage = button.image, AbilityInfo = button.gameObject
                });
            }
            shop.AbilityStats = StatBars(page, StatToShow.Damage, StatToShow.Range);
            shop.AbilityName = Text("AbilityName", page);
            shop.AbilityInformationScreen = Text("AbilityInformation", page);
            shop.AbilityPrice = Text("AbilityPrice", page);
            shop.AbilityAmountOwned = Text("AbilityOwned", page);
            shop.PurchaseButton = Button("BuyAbility", page, "Buy");
            shop.PrevBtn = Button("PrevAbility", page, "<");
            shop.NextBtn = Button("NextAbility", page, ">");
        }

        /// <summary>
        /// Builds the FlagShip page. The ship models hang under a turntable far below the map, an
        /// orbiting ShopCamera looks at them, and a clear touch panel turns drags into camera
        /// input. FlagShipData is in the order Airship, Submarine, Pirate ship, at 400, 800 and
        /// 1200.
        /// </summary>
        static void FlagShipShop(Transform page)
        {
            var shop = page.gameObject.AddComponent<MenuShopFlagShip>();
            var models = Obj("FlagShipModels");
            // At y -500 the models sit well away from the island map around the origin.
            models.transform.position = new Vector3(0, -500, 0);
            var rotator = Obj("ModelTurntable", models.transform).AddComponent<ObjectRotator>();
            // The turntable is a child of models and is told to rotate models at 0.5 about y. Each
            // ship model is created as a child of the turntable.
            rotator.target = models.transform;
            rotator.speed = new Vector3(0, 0.5f, 0);
            var ships = new[] { (SelectedFlagship.AirShip, "Airship", 400, "Flies over walls and bombs the ships below."), (SelectedFlagship.Submarine, "Submarine", 800, "Dives under the waves and torpedoes the ships."), (SelectedFlagship.PirateShip, "Pirate ship", 1200, "Boards the ships with its cannons blazing.") };
            foreach (var (ship, label, cost, info) in ships)
            {
                var button = Button(ship + "Ship", page, label);
                shop.FlagShipData.Add(new FlagShipPurchaseObject
                {
                    FlagShip = ship, FlagShipButton = button, Cost = cost, FlagShipName = label, FlagShipInformation = info,
                    Selected = Image(ship + "Selected", button.transform), UnSelected = Image(ship + "UnSelected", button.transform),
                    FlagShipInfo = Obj(ship + "Model", rotator.transform)
                });
            }
            // Indices 0, 1 and 2 follow the ships array, so each button gets its own selection
            // handler.
            shop.FlagShipData[0].FlagShipButton.onClick.AddListener(shop.AirShipSelected);
            shop.FlagShipData[1].FlagShipButton.onClick.AddListener(shop.SubmarineSelected);
            shop.FlagShipData[2].FlagShipButton.onClick.AddListener(shop.PirateShipSelected);
            shop.FlagShipStats = StatBars(page, StatToShow.Damage, StatToShow.Range, StatToShow.Health);
            shop.FlagShipName = Text("FlagShipName", page);
            shop.FlagShipInformationScreen = Text("FlagShipInformation", page);
            shop.FlagShipPrice = Text("FlagShipPrice", page);
            shop.PurchaseButton = Button("BuyFlagShip", page, "Buy");
            shop.SelectButton = Button("SelectFlagShip", page, "Select");
            shop.PrevBtn = Button("PrevFlagShip", page, "<");
            shop.NextBtn = Button("NextFlagShip", page, ">");

            var shopCamera = Obj("ShopCamera", page);
            shopCamera.AddComponent<Camera>();
            var orbit = shopCamera.AddComponent<ShopCamera>();
            orbit.Target = models;
            orbit.CurrentCameraSettings = new CameraSetting { PositionOffset = new Vector3(0, 5, 0), RotationOffset = new Vector3(20, 0, 0), Offset = 30f };
            // The orbit starts at the configured offset of 30.
            orbit.currentOffset = orbit.CurrentCameraSettings.Offset;
            var panel = Panel("ShopTouchPanel", page).gameObject;
            panel.AddComponent<Image>().color = Color.clear;
            panel.AddComponent<CameraTouchPanel>().ShopCamera = orbit;
            // As the first child of the page it sits behind every other element and gets a raycast
            // only where no button covers the point. The clear image is what makes it catch
            // touches at all.
            panel.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// Makes one slider and one preview clip for each value of SoundType. Index i of
        /// AudioSliders matches the order that Enum.GetValues returns, so adding a SoundType adds a
        /// slider with no change here.
        /// </summary>
        static void AudioSettings(Transform page)
        {
            var settings = Panel("AudioSettings", page).gameObject.AddComponent<WelbeVel.Audio.UI.AudioSettingsUI>();
            var types = (SoundType[])System.Enum.GetValues(typeof(SoundType));
            settings.AudioSliders = new WelbeVel.Audio.UI.AudioSettingsUI.AudioSlider[types.Length];
            for (int i = 0; i < types.Length; i++)
                settings.AudioSliders[i] = new WelbeVel.Audio.UI.AudioSettingsUI.AudioSlider { SoundType = types[i], Slider = Slider(types[i] + "Volume", settings.transform), AudioClip = Clip(types[i] + "Preview") };
        }

        // The curtains that open when the menu has loaded.
        static void Transition(Transform parent)
        {
            var screen = Panel("TransitionScreen", parent);
            var curtain = screen.gameObject.AddComponent<TransitionScreen>();
            curtain.Screen = screen.gameObject;
            curtain.WaitTime = 1f;
            // The left curtain runs from -1500 (open) to -480 (closed), and the right curtain
            // mirrors it at +1500 and +480.
            curtain.LeftSide = Curtain("LeftCurtain", screen, new Vector3(-1500, 0, 0), new Vector3(-480, 0, 0));
            curtain.RightSide = Curtain("RightCurtain", screen, new Vector3(1500, 0, 0), new Vector3(480, 0, 0));
        }

        /// <summary>
        /// Builds one curtain panel whose MenuAnim moves it between the open and closed positions
        /// at speed 0.2. Its image ignores raycasts, so a curtain does not block clicks. InButton
        /// and OutButton are empty child objects.
        /// </summary>
        static MenuAnim Curtain(string name, Transform parent, Vector3 open, Vector3 closed)
        {
            var rt = Panel(name, parent, false);
            rt.gameObject.AddComponent<Image>().raycastTarget = false;
            var anim = rt.gameObject.AddComponent<MenuAnim>();
            anim.menu = rt;
            anim.startPos = open;
            anim.endPos = closed;
            anim.speed = 0.2f;
            anim.InButton = Obj(name + "In", rt);
            anim.OutButton = Obj(name + "Out", rt);
            return anim;
        }

        // The mission map: a button for each mission, the Arena and Daily Missions locations, and
        // the info box with Play.
        static MenuMissionManager MissionMap(Transform page, MenuCamera camera, MenuManager menu)
        {
            // Every island, special island and map camera target is parented under this one root.
            var islands = Obj("Islands");
            var map = page.gameObject.AddComponent<MenuMissionManager>();
            map.MenuCamera = camera;
            map.LevelUnlockedColor = Color.green;
            map.LevelLockedColor = Color.grey;
            // Missions are numbered from 1, and each one gets an island, a map button, an icon
            // link and a camera position.
            for (int i = 1; i <= Data.Missions; i++)
            {
                var island = Obj("Island" + i, islands.transform);
                // There are five columns, 60 apart, with x from -120 to 120, and a new row every
                // multiple of 5. For example, i=1 goes to (-60,0,0), i=4 to (120,0,0) and i=5 to
                // (-120,0,60).
                island.transform.position = new Vector3((i % 5) * 60 - 120, 0, (i / 5) * 60);
                camera.islandPositions.Add(island.transform);
                var button = Button("Mission" + i, page, i.ToString());
                island.AddComponent<MenuLevelIconPos>().LevelIcon = button.gameObject;
                // The for variable i is one variable shared by every iteration. Capturing it would
                // make every button select Data.Missions+1, so each lambda captures its own copy.
                int level = i;
                button.onClick.AddListener(() => map.SelectLevel(level));
                map.LevelButtons.Add(button);
            }
            var arena = Obj("ArenaIsland", islands.transform);
            // Arena and Daily Missions sit at x -200 and 200, outside the -120 to 120 columns of
            // the mission grid.
            arena.transform.position = new Vector3(-200, 0, 100);
            var daily = Obj("DailyMissionsIsland", islands.transform);
            daily.transform.position = new Vector3(200, 0, 100);
            camera.SpecialPositions.Add(arena.transform);
            camera.SpecialPositions.Add(daily.transform);
            var arenaButton = Button("Arena", page, "Arena");
            arenaButton.onClick.AddListener(map.SelectEndless);
            var dailyButton = Button("DailyMissions", page, "Daily Missions");
            dailyButton.onClick.AddListener(map.SelectDailyMissions);
            // SpecialLevelButtons and SpecialPositions are both in the order Arena, Daily
            // Missions.
            map.SpecialLevelButtons.Add(arenaButton);
            map.SpecialLevelButtons.Add(dailyButton);
            arena.AddComponent<MenuLevelIconPos>().LevelIcon = arenaButton.gameObject;
            daily.AddComponent<MenuLevelIconPos>().LevelIcon = dailyButton.gameObject;

            // Behind the buttons: a drag or pinch on the sea moves or zooms the map.
            var touch = Panel("MapTouchPanel", page);
            touch.gameObject.AddComponent<Image>().color = Color.clear;
            touch.gameObject.AddComponent<MissionMapTouchPanel>();
            touch.SetAsFirstSibling();
            // The map's own camera, beside the menu camera so that it leaves the fly-in alone.
            var mapCamera = Obj("MissionMapCamera");
            // The map camera starts at the same position and angle as the menu camera.
            mapCamera.transform.position = camera.transform.position;
            mapCamera.transform.eulerAngles = camera.transform.eulerAngles;
            mapCamera.AddComponent<Camera>();
            var mapCameraScript = mapCamera.AddComponent<MissionMapCamera>();
            mapCameraScript.Target = islands.transform;
            mapCameraScript.MinOffset = mapCameraScript.MaxOffset = new Vector3(0, 0, -100);
            mapCameraScript.DRAGMULTIPLIER = 100;
            mapCameraScript.DRAG_MAX = 50;
            // Set assigns DragSpeedCurve by its name as a string. The curve is flat, with value 1
            // at both keys and everywhere between them.
            Set(mapCameraScript, "DragSpeedCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));

            map.MissionMenu = Panel("MissionMenu", page).gameObject;
            var box = Panel("MissionInfoBox", page, false);
            // The info box is 400 by 600.
            box.sizeDelta = new Vector2(400, 600);
            map.MissionInfoBox = box;
            map.MissionName = Text("MissionName", box);
            map.RewardObj = Text("RewardLabel", box, "Reward").gameObject;
            map.MissionReward = Text("MissionReward", box);
            // The reward amount object is the MissionReward text's own object.
            map.RewardAmountObj = map.MissionReward.gameObject;
            map.EndlessInfoObj = Text("EndlessInfo", box, "Survive as many waves as you can").gameObject;
            // The endless hint starts hidden, so a normal mission shows its reward instead.
            map.EndlessInfoObj.SetActive(false);
            Button("PlayButton", box, menu.LoadGame, "Play");
            Button("CloseMissionButton", box, () => map.CloseMenu(), "Close");
            var sound = Obj("OpenSound", box);
            sound.AddComponent<AudioSource>();
            var onEnable = sound.AddComponent<PlaySoundOnEnable>();
            onEnable.SoundType = SoundType.UI;
            onEnable.PlayType = PlayType.InOrder;
            onEnable.AudioClips = new[] { Clip("MissionOpen") };
            // The box starts inactive, so the OpenSound child is enabled only when the box is
            // shown.
            box.gameObject.SetActive(false);
            map.DailyMissionsBox = Panel("DailyMissionsBox", page, false);
            // The daily missions box is hidden by zero scale rather than deactivation, so its
            // objects stay active.
            map.DailyMissionsBox.localScale = Vector3.zero;
            map.dailyMissionUI = DailyMissions(map.DailyMissionsBox);
            return map;
        }
    }
}
