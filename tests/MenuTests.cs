using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        // J1: a first start makes the save and grants 500, then the main menu loads; a second run
        // offers Continue and keeps the save.
        [Fact]
        public void NewGameMakesTheSaveAndContinueKeepsIt()
        {
            using (var game = new Game())
            {
                game.Boot();
                ZPlayerPrefs.SetInt("LevelTutorialCompleted", 1);
                Assert.Contains("text StartButtonText: New Game", game.Run("show"));
                var run = game.Run("click StartButton", "wait 3", "show");
                Assert.Contains("text Currency: 500", run);
                Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.DoesNotContain("Exception", game.Output);

                game.Restart();
                Assert.Contains("text StartButtonText: Continue", game.Run("show"));
                Assert.Contains("text Currency: 500", game.Run("click StartButton", "wait 3", "show"));
            }
        }

        // J3: a tab opens its own menu and no other; the currency shown is the account's.
        [Fact]
        public void TabOpensItsMenuAndCurrencyIsTheAccounts()
        {
            using (var game = new Game())
            {
                game.Boot();
                ZPlayerPrefs.SetInt("LevelTutorialCompleted", 1);
                game.Run("click StartButton", "wait 3");
                Assert.True(GameObject.Find("FlagShipMenu") != null);
                game.Run("click ShopTab");
                Assert.True(GameObject.Find("ShopMenu") != null);
                Assert.Null(GameObject.Find("FlagShipMenu"));
                Account.instance.InGameCurrency = 42;
                EventManager.InGameCurrencyChanged();
                Assert.Contains("text Currency: 42", game.Run("show"));
            }
        }

        // J8: a load shows the banner, and every third load the interstitial instead; once ads
        // are switched off no load shows either; the title screen's ads are set up once, however
        // often it opens. (The title screen's own ad is not the loading's.)
        [Fact]
        public void LoadingShowsAnInterstitialEveryThirdLoadAndNoAdsOnceSwitchedOff()
        {
            using (var game = Game.AtMainMenu())
            {
                var second = game.Run("click OptionsTab", "wait 1", "click StartMenuButton", "wait 4");
                Assert.Contains("Ads: banner shown", second);
                Assert.DoesNotContain("show Interstital ad", second);
                Assert.True(second.Split("HandleRewardBasedVideoLoaded").Length <= 2);
                Assert.Contains("show Interstital ad", game.Run("click StartButton", "wait 4"));
                Account.instance.CanShowAd = false;
                var off = game.Run("click OptionsTab", "wait 1", "click StartMenuButton", "wait 4");
                Assert.Contains("ADS ARE DISABLED", off);
                Assert.DoesNotContain("Ads: banner shown", off);
                Assert.DoesNotContain("show Interstital ad", off);
            }
        }
    }
}
