using UnityEngine;
using WelbeVel.Audio;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        static Game MainMenu() { return Game.AtMainMenu(); }

        // J4: a drag moves the map within its bounds and a pinch zooms; a locked mission can't be
        // picked; a tap on an open one's island shows its name and reward, and Play loads the
        // battle's scenes.
        [Fact]
        public void LockedMissionIsOffAndOpenOneLoadsTheBattle()
        {
            using (var game = MainMenu())
            {
                game.Run("click PlayTab", "drag 30 150 30 250", "pinch 2", "wait 1");
                Assert.InRange(Camera.main.transform.position.z, -175f, -110f);
                Assert.True(GameObject.Find("MissionMapCamera").GetComponent<Camera>().fieldOfView < 60);
                var run = game.Run("click Mission2", "tap -60 0", "wait 1", "show");
                Assert.Contains("Mission2 is not interactable", run);
                Assert.Contains("text MissionName: Mission 1", run);
                Assert.Contains("text MissionReward: 100", run);
                game.Run("click PlayButton", "wait 3");
                Assert.Equal("TDessentials", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("GameScene").isLoaded);
                Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("EndScreen").isLoaded);
                Assert.Equal(1, TDGameManager.instance.LevelNum);
            }
        }

        // J4: the Test level opens in place of the menu, with the essentials.
        [Fact]
        public void TestLevelReplacesTheMenu()
        {
            using (var game = MainMenu())
            {
                game.Run("click OptionsTab", "wait 1", "click TestLevelButton", "wait 5");
                Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("MainMenu").isLoaded);
                Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("TestScene").isLoaded);
                Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("TDessentials").isLoaded);
            }
        }

        // J5: a charge costs its price and is there after the title screen reloads the save; short
        // of currency the IAP screen is asked for and nothing is bought.
        [Fact]
        public void AbilityChargeCostsItsPriceAndIsKept()
        {
            using (var game = MainMenu())
            {
                bool iap = false;
                EventManager.OnShowIAPScreen += () => iap = true;
                Assert.Contains("text AbilityOwned: 1", game.Run("click ShopTab", "click BuyAbility", "show"));
                Assert.Equal(400, Account.instance.InGameCurrency);
                game.Run("click BuyAbility", "click BuyAbility", "click BuyAbility", "click BuyAbility");
                Assert.Equal(0, Account.instance.InGameCurrency);
                Assert.False(iap);
                game.Run("click BuyAbility");
                Assert.True(iap);
                Assert.Equal(5, Account.instance.AbilityData.ArtilleryAmount);
                game.Run("click OptionsTab", "click StartMenuButton", "wait 4", "click StartButton", "wait 4");
                Assert.Equal(5, Account.instance.AbilityData.ArtilleryAmount);
                Assert.Equal(0, Account.instance.InGameCurrency);
            }
        }

        // J6: a flagship bought, upgraded and selected is saved; one dearer than the balance is not bought.
        [Fact]
        public void FlagShipBoughtUpgradedAndSelectedIsKept()
        {
            using (var game = MainMenu())
            {
                Account.instance.InGameCurrency = 1000;
                var run = game.Run("click BuyFlagShip", "click NextFlagShip", "click PrevFlagShip", "click BuyFlagShip", "click SelectFlagShip", "show");
                Assert.Contains("text BuyFlagShipText: Upgrade", run);
                Assert.Contains("button SelectFlagShip (off)", run);
                Assert.Equal(200, Account.instance.InGameCurrency);
                run = game.Run("click SubmarineShip", "click BuyFlagShip");
                Assert.Contains("BuyFlagShip is not interactable", run);
                game.Restart();
                Assert.Equal(2, Account.instance.flagshipLevels.AirshipLevel);
                Assert.Equal(0, Account.instance.flagshipLevels.SubmarineLevel);
                Assert.Equal(1, Account.instance.SelectedFlagShip);
                Assert.Equal(200, Account.instance.InGameCurrency);
            }
        }

        // J7: a moved volume slider sets the mixer, and is saved and read back; the sound-effects
        // slider of AudioManager sets the FX and UI channels.
        [Fact]
        public void VolumeIsSetSavedAndReadBack()
        {
            using (var game = MainMenu())
            {
                Assert.Equal(0.8f, GameObject.Find("SFXSlider").GetComponent<UnityEngine.UI.Slider>().value, 3);
                Assert.Equal(0.8f, Account.instance.audioValues.SFXVolumeSlider, 3);
                game.Run("click OptionsTab", "slide MusicVolume 0.3", "slide SFXSlider 0.4", "click PlayTab");
                Assert.Equal(0.3f, ZenmerexAudioManager.Instance.GetVolume(SoundType.Music), 3);
                Assert.True(ZenmerexAudioManager.Instance.MasterMixer.GetFloat("Music", out var db) && db < 0 && db > -80);
                game.Restart();
                game.Run("wait 0.1");
                Assert.Equal(0.3f, ZenmerexAudioManager.Instance.GetVolume(SoundType.Music), 3);
                Assert.Equal(0.4f, ZenmerexAudioManager.Instance.GetVolume(SoundType.FX), 3);
                Assert.Equal(0.4f, GameObject.Find("SFXSlider").GetComponent<UnityEngine.UI.Slider>().value, 3);
            }
        }
    }
}
