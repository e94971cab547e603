/*
 * Pairs each scene name with the method that builds that scene's objects and sets their fields,
 * and builds the title scene itself. Register has to run before any of these names is loaded.
 * StartMenu adds components in a fixed order, and that order matters where one component's Start
 * works on data that another one also writes. The components that are made here are linked to each
 * other by direct field references, so the sliders, overlays and texts are shared objects rather
 * than copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.LoadingScreen;
using WelbeVel.PushNotificationRewards;
using static Start.Build;

namespace Start
{
    // The scenes the game loads by name, built from its own classes with the objects and fields
    // that their scripts use. Build index 0 is StartMenu, 1 is MainMenu.
    public static partial class Scenes
    {
        public static void Register()
        {
            // The resource path is "WelbeVel/" followed by ZenmerexAudioManager.FileName, so a
            // load of that exact path gets the data from Data.Audio().
            Resources.Register("WelbeVel/" + ZenmerexAudioManager.FileName, Data.Audio());
            SceneManager.Register("StartMenu", StartMenu);
            SceneManager.Register("MainMenu", MainMenu);
            SceneManager.Register("TDessentials", TDessentials);
            SceneManager.Register("GameScene", GameScene);
            SceneManager.Register("EndScreen", EndScreen);
            // TestScene has no builder of its own: it is built by GameScene, so loading either
            // name gives the same objects.
            SceneManager.Register("TestScene", GameScene);
            SceneManager.Register("TutorialScene", TutorialScene);
        }

        // The title screen, and the objects that live across scenes.
        static void StartMenu()
        {
            Add<EventSystem>("EventSystem");
            Add<Account>("Account");
            Add<LevelManager>("LevelManager");
            Data.Difficulty(Add<LevelDifficulty>("LevelDifficulty"));
            Data.Fill(Add<Database>("Database"));

            // All three ad components sit on the one "Ads" object instead of each getting an
            // object of its own.
            var ads = Obj("Ads");
            ads.AddComponent<ChiefMediationHandler>();
            ads.AddComponent<VideoAdHandler>();
            ads.AddComponent<AdMobHandler>();
            Add<FCMBridge>("FCMBridge");
            Add<PushNotificationRewardManager>("PushNotificationRewardManager");

            var audio = Obj("AudioManager");
            var audioCanvas = Canvas("AudioCanvas", audio.transform, 50);
            var options = Panel("AudioOptions", audioCanvas.transform, false);
            var manager = audio.AddComponent<AudioManager>();
            manager.MasterMixer = Data.Mixer;
            manager.MusicSlider = Slider("MusicSlider", options);
            manager.SFXSlider = Slider("SFXSlider", options);
            // Each slider reports its new value straight to the manager, so moving MusicSlider
            // calls SetMusicLevel with that value, and moving SFXSlider calls SetSfxLevel.
            manager.MusicSlider.onValueChanged.AddListener(manager.SetMusicLevel);
            manager.SFXSlider.onValueChanged.AddListener(manager.SetSfxLevel);
            // There is one entry for each UISounds member, and its clip is looked up by the
            // member's name, so a new member also gets an entry, with a clip of the same name.
            foreach (UISounds s in System.Enum.GetValues(typeof(UISounds)))
                manager.UIclips.Add(new SoundClipsUI { Type = s, Clip = Clip(s.ToString()) });
            // After AudioManager, so that its Start, which pushes the account's volumes, runs first
            // and the channel volumes saved from Options are loaded over them.
            Add<ZenmerexAudioManager>("ZenmerexAudioManager").MasterMixer = Data.Mixer;

            var loading = Obj("LoadingScreen");
            loading.AddComponent<ShowAdWhenLoaded>();
            var loadingCanvas = Canvas("LoadingCanvas", loading.transform, 100);
            var overlay = Panel("OverLay", loadingCanvas.transform);
            var black = Panel("BlackOverLay", loadingCanvas.transform);
            overlay.gameObject.SetActive(false);
            black.gameObject.SetActive(false);
            var screen = loading.AddComponent<LoadingScreen>();
            screen.OverLay = overlay.gameObject;
            screen.BlackOverLay = black.gameObject;
            // The same Image is also given to ProgressBar.Bar a few lines below, so LoadingScreen
            // and ProgressBar both act on one bar.
            screen.loadingBar = Image("LoadingBar", overlay);
            screen.SceneDelay = 0.5f;
            var bar = loading.AddComponent<ProgressBar>();
            bar.Bar = screen.loadingBar;
            bar.Text = Text("LoadingProgress", overlay);
            // The label reading "Tip" carries LoadingScreenTips, whose text field points at a
            // separate, empty "Tip" Text.
            Text("TipLabel", overlay, "Tip").gameObject.AddComponent<LoadingScreenTips>().text = Text("Tip", overlay);
            var loadingText = overlay.gameObject.AddComponent<LoadingText>();
            loadingText.textComponent = Text("LoadingText", overlay, "Loading");
            loadingText.TipText = Text("LoadingTip", overlay);
            loadingText.screenText.Add("Walls make the ships sail round them.");
            loadingText.screenText.Add("Upgrade your towers between waves.");
            Add<StartFakeLoading>("StartFakeLoading");

            var canvas = Canvas("StartCanvas");
            var menu = canvas.gameObject.AddComponent<StartMenu>();
            // The button is made with an empty label, and its Text is then fetched with
            // includeInactive true, so StartButtonText is found even while that child is inactive.
            menu.StartButton = Button("StartButton", canvas.transform, "");
            menu.StartButtonText = menu.StartButton.GetComponentInChildren<Text>(true);
            // This overload takes a callback, so pressing Quit calls menu.Quit on the StartMenu
            // that was just added.
            Button("QuitButton", canvas.transform, menu.Quit, "Quit");
        }
    }
}
