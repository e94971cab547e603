using UnityEngine;
using Xunit;

namespace Tests
{
    public class AbilityTests
    {
        static TDGameManager GM { get { return TDGameManager.instance; } }

        // Ships held up by a row of walls, away from the HQ.
        static Game ShipsAtTheWalls(System.Action<Account> setup)
        {
            var game = Game.AtMainMenu();
            setup(Account.instance);
            UnityEngine.Random.InitState(1);
            game.Run("click PlayTab", "wait 1", "click Mission1", "wait 1", "click PlayButton", "wait 8",
                     "click WallButton", "tap 0 30", "wait 0.5", "click RowButton", "drag 0 30 45 30", "click ConfirmButton",
                     "click StartButton", "wait 10");
            return game;
        }

        // J17: an artillery strike spends a charge, which is saved, and damages a ship in its
        // radius; with no charge left nothing fires.
        [Fact]
        public void ArtilleryStrikeSpendsAChargeAndDamagesShips()
        {
            using (var game = ShipsAtTheWalls(a => a.AbilityData.ArtilleryAmount = 1))
            {
                game.Run("tap 20 0", "wait 0.5", "click ArtilleryStrikeButton", "wait 1.5", "drag 16 35 16 45", "wait 0.3", "tap 16 45", "tap 16 45", "wait 1");
                Assert.Contains(GM.CurrentEnemies, e => e.Health.Health < e.Health.MaxHealth);
                Assert.Contains("text ArtilleryCount: 0", game.Run("show"));
                game.Run("tap 20 0", "wait 0.5", "click ArtilleryStrikeButton", "wait 0.5");
                Assert.False(GameObject.Find("AbilityMenu").GetComponent<AbilityUI>().FireRange.activeSelf);
                GM.TargetHQ.Health.Health = 0;
                game.Run("wait 3", "click MenuButton", "wait 4");
                Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                game.Restart();
                Assert.Equal(0, Account.instance.AbilityData.ArtilleryAmount);
            }
        }

        // J17: the repair special heals a fifth of the HQ's health once, then waits out its cooldown.
        [Fact]
        public void RepairHealsTheHqThenCoolsDown()
        {
            using (var game = ShipsAtTheWalls(a => a.HQShipType = (int)HQShip.Enterprise))
            {
                var hq = GM.TargetHQ.Health;
                hq.Health = 200;
                game.Run("tap 20 0", "wait 0.5", "click ShipAbilityButton", "wait 0.5");
                Assert.Equal(300, hq.Health, 0);
                Assert.Contains("ShipAbilityButton is not interactable", game.Run("tap 20 0", "wait 0.5", "click ShipAbilityButton"));
                Assert.Contains("text ShipAbilityCooldown: T:2", game.Run("show"));
                Assert.Equal(300, hq.Health, 0);
            }
        }

        // J17: a finger held on the HQ clicks it once; a new tap clicks it again.
        [Fact]
        public void AFingerHeldOnTheHqClicksItOnce()
        {
            using (var game = Game.InMission())
            {
                int clicks = 0;
                DubbleDelEvent<GameObject, bool> count = (o, b) => clicks++;
                EventManager.OnHQClicked += count;
                game.Run("drag 20 0 20 1", "wait 0.5");
                Assert.Equal(1, clicks);
                game.Run("tap 20 0", "wait 0.5");
                EventManager.OnHQClicked -= count;
                Assert.Equal(2, clicks);
            }
        }

        // J18: the selected flagship spawns, moves to a tapped point and sinks an enemy it engages;
        // sunk itself, it fires no more.
        [Fact]
        public void SelectedFlagShipMovesWhereTappedAndSinksAShip()
        {
            using (var game = Game.AtMainMenu())
            {
                Account.instance.SelectedFlagShip = 3;
                Account.instance.flagshipLevels.PirateShipLevel = 1;
                UnityEngine.Random.InitState(1);
                game.Run("click PlayTab", "wait 1", "click Mission1", "wait 1", "click PlayButton", "wait 8");
                var ship = Object.FindObjectOfType<FlagShipPirate>();
                Assert.NotNull(ship);
                Assert.True(GameObject.Find("FlagShipMovePos").activeSelf);
                game.Run("click ViewButton", "wait 1.5", "tap 40 10", "wait 0.6", "tap 20 40", "tap 20 40", "wait 5");
                Assert.True(Vector3.Distance(ship.transform.position, new Vector3(20, 0, 40)) < 2);
                game.Run("click StartButton", "wait 15");
                Assert.True(GM.EnemiesDefeated > 0);
                for (int k = 0; k < 40 && ship.CurrentTarget == null; k++) game.Run("wait 0.5");
                Assert.NotNull(ship.CurrentTarget);
                ship.GetComponent<ObjectHealth>().DoDamage(1000);
                game.Run("wait 4");
                Assert.DoesNotContain(SpawnPool.instance.SpawnedProjectiles, p => p.IsActive && p.IsFiredByTower);
            }
        }

        // J18: with no flagship selected, its marker and manager stay off.
        [Fact]
        public void NoFlagShipWithoutASelection()
        {
            using (var game = Game.InMission())
            {
                Assert.Null(Object.FindObjectOfType<FlagShipBasis>());
                Assert.Null(GameObject.Find("FlagShipMovePos"));
                Assert.False(Object.FindObjectOfType<FlagShipManager>().enabled);
            }
        }
    }
}
