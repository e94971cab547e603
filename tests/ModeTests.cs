using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests
{
    public class ModeTests
    {
        static TDGameManager GM { get { return TDGameManager.instance; } }

        // J19: a first launch is sent to the tutorial, whose steps advance as the player does what
        // each asks; its end pays 500 once, and the main menu then stays.
        [Fact]
        public void FirstLaunchPlaysTheTutorialThatPaysOnce()
        {
            using (var game = new Game())
            {
                game.Boot();
                UnityEngine.Random.InitState(1);
                game.Run("click StartButton", "wait 7");
                Assert.Equal("TutorialScene", SceneManager.GetActiveScene().name);
                Assert.True(GM.Tutorial);
                Assert.Contains("text TutorialText: Welcome", game.Run("show"));
                Assert.Contains("text TutorialText: Pick the gun tower.", game.Run("click TutorialContinueButton", "show"));
                Assert.Contains("RocketTowerButton is not interactable", game.Run("click RocketTowerButton"));
                Assert.Contains("text TutorialText: Tap a free tile", game.Run("click GunTowerButton", "wait 0.5", "show"));
                Assert.Contains("text TutorialText: Press Start", game.Run("tap 25 50", "click ConfirmButton", "wait 0.5", "show"));
                int before = Account.instance.InGameCurrency;
                game.Run("click SkipTutorialButton", "wait 1");
                Assert.Equal(before + 500, Account.instance.InGameCurrency);
                Assert.Equal(GameStatus.GameFinishedFase, GM.Gstatus);
                Assert.Contains("text GameTime: 0:", game.Run("show"));
                game.Run("click StartButton", "wait 20");
                Assert.Equal(before + 500, Account.instance.InGameCurrency);
                game.Run("click ContinueButton", "wait 4");
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
                game.Restart();
                game.Run("click StartButton", "wait 7");
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            }
        }

        // J20: the Arena runs endless waves on map 31 with 200 gold; at wave 5 it pauses and pays
        // the reward so far once; losing the HQ ends it, pays only what is left and posts the wave.
        [Fact]
        public void ArenaPausesAtWaveFiveAndPostsTheWaveReached()
        {
            using (var game = Game.AtMainMenu())
            {
                UnityEngine.Random.InitState(1);
                game.Run("click PlayTab", "wait 1", "click Arena", "wait 1", "click PlayButton", "wait 8");
                Assert.True(GM.EndlessMode);
                Assert.Equal(200, GM.GoldCurrency);
                Assert.Equal("Level 31(Clone)", GM.TilesList[0].transform.root.name);
                GM.GoldCurrency = 3000;
                foreach (var at in new[] { "10 10", "30 10", "20 15", "10 40", "25 40", "40 40" })
                    game.Run("click GunTowerButton", "tap " + at, "click ConfirmButton", "wait 0.6");
                int before = Account.instance.InGameCurrency;
                game.Run("click StartButton", "click Speed3Button", "wait 80");
                Assert.Equal(0f, Time.timeScale);
                var run = game.Run("show");
                Assert.Contains("text NextWaveTarget: 10", run);
                Assert.Contains("text Reward: 220", run);
                Assert.Equal(before + 220, Account.instance.InGameCurrency);
                game.Run("click ContinueButton", "wait 1");
                Assert.Equal(3f, Time.timeScale);
                GM.TargetHQ.Health.Health = 0;
                game.Run("wait 3");
                Assert.Contains("Endless Finished Wave:", game.Output);
                Assert.Equal(before + 220, Account.instance.InGameCurrency);
                ((LocalUser)Social.localUser).SignOut();
                game.Run("click LeaderboardButton", "wait 0.5");
                int wave = ZPlayerPrefs.GetInt("EndlessWaves");
                Assert.Contains("Endless Finished Wave:" + wave, game.Output);
                game.Run("click SignInButton", "wait 0.5");
                Assert.True(Social.localUser.authenticated);
                Assert.True(LocalPlatform.Boards["LEADERBOARD_ID_PLACEHOLDER"]["local"] >= wave);
            }
        }
    }
}
