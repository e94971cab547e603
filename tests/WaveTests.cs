/*
 * Drives a mission through Game's scripted Run commands and checks the battle as
 * TDGameManager.instance, Account and ZPlayerPrefs report it: walls and towers placed, waves
 * started and sped up, ships sinking and paying gold, and the victory, defeat and rate-prompt
 * screens. Each test builds a fresh Game inside a using block, so it is disposed when the test
 * ends. Towers is the shared setup that builds defences before Start. Assertions follow fixed
 * waits, so they depend on how far the game has run at the chosen speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WaveTests
    {
        /// <summary>
        /// Reads the static instance on every access, so each use sees whichever manager is current
        /// at that moment.
        /// </summary>
        static TDGameManager GM { get { return TDGameManager.instance; } }

        /// <summary>
        /// Builds three gun towers, each by picking the button, tapping a map point and confirming,
        /// with 0.6-second waits between placements; the sinking and victory tests need these
        /// defences.
        /// </summary>
        static void Towers(Game game)
        {
            game.Run("click GunTowerButton", "tap 15 10", "click ConfirmButton", "wait 0.6",
                     "click GunTowerButton", "tap 30 10", "click ConfirmButton", "wait 0.6",
                     "click GunTowerButton", "tap 25 20", "click ConfirmButton");
        }

        // J12: Start sends the wave's ships down the lanes; an undefended HQ is shelled, and a
        // row of walls that shuts the way is shelled first.
        [Fact]
        public void ShipsShellAShutWayAndThenTheHq()
        {
            using (var game = Game.InMission())
            {
                // One wall is placed at (0, 30); row mode and the drag to (45, 30) then confirm a
                // line of walls, and the count of ten Tower-tagged objects shows that the walls
                // carry that tag.
                game.Run("click WallButton", "tap 0 30", "wait 0.5", "click RowButton", "drag 0 30 45 30", "click ConfirmButton");
                Assert.Equal(10, Game.Tagged("Tower").Length);
                // Four seconds after Start the wave is out: status GameFase, three enemies, all
                // still at z above 30.
                game.Run("click StartButton", "wait 4");
                Assert.Equal(GameStatus.GameFase, GM.Gstatus);
                Assert.Equal(3, GM.CurrentEnemies.Count);
                Assert.All(GM.CurrentEnemies, e => Assert.True(e.transform.position.z > 30));
                // Eight seconds later at least one wall has lost health while the HQ is still
                // full, so the walls were shelled first.
                game.Run("wait 8");
                Assert.Contains(Game.Tagged("Tower"), t => t.GetComponent<ObjectHealth>().Health < t.GetComponent<ObjectHealth>().MaxHealth);
                Assert.Equal(GM.PlayerHQMaxHealth, GM.PlayerHQHealth);
                // After 25 seconds at triple speed some walls are gone and the HQ is damaged,
                // while the counter still reads wave 1 of 3.
                game.Run("click Speed3Button", "wait 25");
                Assert.True(Game.Tagged("Tower").Length < 10);
                Assert.True(GM.PlayerHQHealth < GM.PlayerHQMaxHealth);
                Assert.Contains("text Wave: Wave: 1/3", game.Run("show"));
            }
        }

        // J13: towers in range sink ships; each sunk ship pays its gold and goes back to the pool.
        [Fact]
        public void TowersSinkShipsThatPayTheirGold()
        {
            using (var game = Game.InMission())
            {
                Towers(game);
                // Gold starts at zero, so the later total is exactly ten per defeated ship, for
                // example 3 kills give 30.
                Assert.Equal(0, GM.GoldCurrency);
                game.Run("click StartButton", "click Speed3Button", "wait 10");
                Assert.True(GM.EnemiesDefeated > 0);
                Assert.Equal(GM.EnemiesDefeated * 10, GM.GoldCurrency);
                Assert.Contains("DamageInfo(Clone): -5", game.Run("show"));
                game.Run("wait 10");
                // After ten more seconds at least one light ship in the pool is inactive, which is
                // how a sunk ship shows as returned.
                Assert.Contains(SpawnPool.instance.LightEnemies, s => !s.gameObject.activeSelf);
            }
        }

        // J14: clearing the last wave wins: the reward is paid once, the next level opens and is
        // saved, and the video doubles the reward once; losing the HQ pays nothing.
        [Fact]
        public void VictoryPaysOnceAndOpensTheNextLevel()
        {
            using (var game = Game.InMission())
            {
                // The balance is taken first so rewards are checked as differences: with before =
                // 500, victory leaves 600 and the doubled reward leaves 700.
                int before = Account.instance.InGameCurrency;
                Towers(game);
                game.Run("click StartButton", "click Speed3Button", "wait 40");
                Assert.Equal(GameStatus.GameFinishedFase, GM.Gstatus);
                var run = game.Run("show");
                Assert.Contains("text Victory: VICTORY", run);
                Assert.Contains("text ContinueButtonText: CONTINUE", run);
                Assert.Equal(before + 100, Account.instance.InGameCurrency);
                // Victory sets LevelsUnlocked to 1 and stores Level1Completed as 1 in
                // ZPlayerPrefs.
                Assert.Equal(1, Account.instance.LevelsUnlocked);
                Assert.Equal(1, ZPlayerPrefs.GetInt("Level1Completed"));
                // The video button pays the 100 once more and is then not interactable, so a
                // second click cannot pay again.
                game.Run("click DoubleRewardButton", "wait 1");
                Assert.Equal(before + 200, Account.instance.InGameCurrency);
                Assert.Contains("DoubleRewardButton is not interactable", game.Run("click DoubleRewardButton"));
                game.Run("click ContinueButton", "wait 4");
                Assert.Equal(2, TDGameManager.instance.LevelNum);
                // After Continue has loaded level 2, a restart still shows the unlocked level and
                // the doubled balance, so both were saved.
                game.Restart();
                Assert.Equal(1, Account.instance.LevelsUnlocked);
                Assert.Equal(before + 200, Account.instance.InGameCurrency);
            }
        }

        /// <summary>
        /// With no towers, 45 seconds at triple speed lets the ships sink the HQ: DEFEAT and REPLAY
        /// show, balance and LevelsUnlocked stay unchanged, and Continue restarts level 1 in the
        /// building phase.
        /// </summary>
        [Fact]
        public void DefeatPaysNothingAndOffersReplay()
        {
            using (var game = Game.InMission())
            {
                int before = Account.instance.InGameCurrency;
                game.Run("click StartButton", "click Speed3Button", "wait 45");
                var run = game.Run("show");
                Assert.Contains("text Defeat: DEFEAT", run);
                Assert.Contains("text ContinueButtonText: REPLAY", run);
                Assert.Equal(before, Account.instance.InGameCurrency);
                Assert.Equal(0, Account.instance.LevelsUnlocked);
                game.Run("click ContinueButton", "wait 4");
                Assert.Equal(GameStatus.BuildingFase, TDGameManager.instance.Gstatus);
                Assert.Equal(1, TDGameManager.instance.LevelNum);
            }
        }
    

        // J14: an HQ sunk in the frame the last wave is cleared ends the mission once, as a defeat.
        [Fact]
        public void HqSunkAsTheLastWaveClearsEndsOnceAsDefeat()
        {
            using (var game = Game.InMission())
            {
                int before = Account.instance.InGameCurrency;
                game.Run("click StartButton", "wait 1");
                // These writes put the spawner at the last wave, fully spawned with no enemies
                // left, while the HQ health drops to zero, so a win and a loss fall due together.
                GM.Spawner.CurrentWave = GM.AmountOfWaves - 1;
                GM.Spawner.fullWavesSpawned = GM.Spawner.AmountOfWaves;
                GM.CurrentEnemies.Clear();
                GM.TargetHQ.Health.Health = 0;
                var run = game.Run("wait 4", "show");
                Assert.Contains("text Defeat: DEFEAT", run);
                // No VICTORY text and an unchanged balance show the mission ended only as a
                // defeat, with no reward.
                Assert.DoesNotContain("VICTORY", run);
                Assert.Equal(before, Account.instance.InGameCurrency);
            }
        }

        // J14: after three ends the rate prompt asks; Rate opens the store page and it never
        // asks again.
        [Fact]
        public void RatePromptAsksAfterThreeEndsThenNeverAgain()
        {
            using (var game = Game.AtMainMenu())
            {
                // Seeding AskToRate with 3 makes the prompt show once Mission1 has loaded, as the
                // next assertion checks.
                ZPlayerPrefs.SetInt("AskToRate", 3);
                game.Run("click PlayTab", "wait 1", "click Mission1", "wait 1", "click PlayButton", "wait 4");
                Assert.Contains("text RateQuestion", game.Run("show"));
                // The Rate click is checked through the OpenURL line in the run output, which
                // carries the store details link.
                Assert.Contains("OpenURL: market://details?id=", game.Run("click RateButton"));
                Assert.DoesNotContain("text RateQuestion", game.Run("show"));
                // A whole mission afterwards ends and continues without the prompt returning, so
                // the rate choice was kept.
                game.Run("click Speed3Button", "click StartButton", "wait 45", "click ContinueButton", "wait 4");
                Assert.DoesNotContain("text RateQuestion", game.Run("show"));
            }
        }
    }
}
