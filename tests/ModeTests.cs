/*
 * Tests the two special modes, the first-launch tutorial and the endless Arena. The tutorial tests
 * boot a bare Game without setting LevelTutorialCompleted, so Start leads to TutorialScene. They
 * check that the 500 payout comes once by comparing InGameCurrency before and after, and by
 * counting "Tutorial Completed" in the output. The Arena test builds gun towers from a queue of
 * spots as gold allows, runs at triple speed until the game pauses, and then checks the reward and
 * the leaderboard entry posted to LocalPlatform.
 */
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
            // Unlike Game.AtMainMenu, this does not set the tutorial flag, so the boot counts as a
            // first launch.
            using (var game = new Game())
            {
                game.Boot();
                UnityEngine.Random.InitState(1);
                game.Run("click StartButton", "wait 7");
                Assert.Equal("TutorialScene", SceneManager.GetActiveScene().name);
                Assert.True(GM.Tutorial);
                Assert.Contains("text TutorialText: Welcome", game.Run("show"));
                Assert.Contains("text TutorialText: Pick the gun tower.", game.Run("click TutorialContinueButton", "show"));
                // At this step only the gun tower may be chosen.
                Assert.Contains("RocketTowerButton is not interactable", game.Run("click RocketTowerButton"));
                Assert.Contains("text TutorialText: Tap a free tile", game.Run("click GunTowerButton", "wait 0.5", "show"));
                Assert.Contains("text TutorialText: Press Start", game.Run("tap 25 50", "click ConfirmButton", "wait 0.5", "show"));
                int before = Account.instance.InGameCurrency;
                game.Run("click SkipTutorialButton", "wait 1");
                Assert.Equal(before + 500, Account.instance.InGameCurrency);
                Assert.Equal(GameStatus.GameFinishedFase, GM.Gstatus);
                Assert.Contains("text GameTime: 0:", game.Run("show"));
                // Playing on after the skip must add nothing, so the currency stays at before +
                // 500.
                game.Run("click StartButton", "wait 20");
                Assert.Equal(before + 500, Account.instance.InGameCurrency);
                game.Run("click ContinueButton", "wait 4");
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
                // After a restart, Start leads to MainMenu, which shows that finishing the
                // tutorial was saved.
                game.Restart();
                game.Run("click StartButton", "wait 7");
                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            }
        }

        // J19: followed step by step, the tutorial holds its waves between its steps and is won at
        // its last wave, once.
        [Fact]
        public void TutorialFollowedStepByStepIsWonAtItsLastWave()
        {
            using (var game = new Game())
            {
                game.Boot();
                UnityEngine.Random.InitState(1);
                game.Run("click StartButton", "wait 7", "click TutorialContinueButton", "click GunTowerButton", "wait 0.5",
                         "tap 30 15", "click ConfirmButton", "wait 0.5", "click StartButton", "wait 25", "tap 30 15", "wait 0.5");
                // Eleven clicks step through the tutorial's text screens.
                for (int i = 0; i < 11; i++) game.Run("click TutorialContinueButton");
                Assert.Contains("text TutorialText: Now tap your HQ", game.Run("wait 60", "show"));
                Assert.Equal(2, GM.CurrentWave);
                int before = Account.instance.InGameCurrency;
                game.Run("tap 20 0", "wait 1", "click ShipAbilityButton", "wait 1", "drag 20 30 20 50", "wait 0.3", "tap 20 50", "tap 20 50", "wait 2",
                         "click TutorialContinueButton", "wait 60");
                Assert.Equal(3, GM.CurrentWave);
                // Regex.Matches counts every occurrence in the whole output, so Single means the
                // tutorial was won exactly once.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.Output, "Tutorial Completed"));
                Assert.Equal(before + 500, Account.instance.InGameCurrency);
                Assert.DoesNotContain("Exception", game.Output);
            }
        }

        // J20: the Arena runs endless waves on map 31 with 200 gold; a defence built from its own
        // gold reaches wave 5, where it pauses and pays the reward so far once; losing the HQ ends
        // it and pays only what is left; a sign-in posts the best wave kept while signed out, here
        // an earlier run's.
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
                var spots = new System.Collections.Generic.Queue<string>(new[] { "15 10", "30 10", "20 20", "10 25", "35 25", "20 35" });
                // Builds while gold covers 100, the price of a gun tower, and only on spots still
                // in the queue, so at most six towers are built.
                void Build() { while (spots.Count > 0 && GM.GoldCurrency >= 100) game.Run("click GunTowerButton", "tap " + spots.Dequeue(), "click ConfirmButton", "wait 0.2"); }
                Build();
                int before = Account.instance.InGameCurrency;
                game.Run("click StartButton", "click Speed3Button");
                // At most 80 one-second waits; the loop stops once time is paused or the game is
                // over, and builds again after each wait as gold comes in.
                for (int i = 0; i < 80 && Time.timeScale > 0 && GM.Gstatus != GameStatus.GameFinishedFase; i++) { game.Run("wait 1"); Build(); }
                Assert.Equal(0f, Time.timeScale);
                var run = game.Run("show");
                Assert.Contains("text NextWaveTarget: 10", run);
                Assert.Contains("text Reward: 220", run);
                Assert.Equal(before + 220, Account.instance.InGameCurrency);
                game.Run("click ContinueButton", "wait 1");
                Assert.Equal(3f, Time.timeScale);
                // Setting the HQ's health to zero ends the run, and the currency must stay at
                // before + 220.
                GM.TargetHQ.Health.Health = 0;
                game.Run("wait 20");
                Assert.Contains("Endless Finished Wave:", game.Output);
                Assert.Equal(before + 220, Account.instance.InGameCurrency);
                ((LocalUser)Social.localUser).SignOut();
                int wave = GM.CurrentWave;
                Assert.Contains("Endless Finished Wave:" + wave, game.Output);
                // A best wave five above the one reached is saved, as if from an earlier run.
                ZPlayerPrefs.SetInt("EndlessWaves", wave + 5);
                game.Run("click LeaderboardButton", "wait 0.5");
                // Opening the leaderboard while signed out leaves the saved best as it was.
                Assert.Equal(wave + 5, ZPlayerPrefs.GetInt("EndlessWaves"));
                game.Run("click SignInButton", "wait 0.5");
                Assert.True(Social.localUser.authenticated);
                // After sign-in, the board holds wave + 5, the saved best, and not the wave this
                // run reached.
                Assert.Equal(wave + 5, LocalPlatform.Boards["LEADERBOARD_ID_PLACEHOLDER"]["local"]);
            }
        }
    }
}
