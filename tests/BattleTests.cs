using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        static TDGameManager GM { get { return TDGameManager.instance; } }

        // J9: the mission opens with its gold, the HQ sails in and docks on its tile, and the HUD
        // shows the build phase.
        [Fact]
        public void MissionOpensWithGoldHqAndHud()
        {
            using (var game = Game.InMission())
            {
                var hq = Game.Tagged("HQ");
                Assert.Single(hq);
                Assert.True(Vector3.Distance(hq[0].transform.position, GM.Tiles["X:4 Y:0"].transform.position) < 0.1f);
                var run = game.Run("show");
                Assert.Contains("text Gold: 300", run);
                Assert.Contains("text HQHealth: 100%", run);
                Assert.Contains("text Wave: Wave: 1/3", run);
                Assert.Equal("BUILD FASE", Object.FindObjectOfType<TDGameInfo>().FaseInfo.text);
                Assert.Equal(GameStatus.BuildingFase, GM.Gstatus);
                Assert.DoesNotContain("Exception:", game.Output);
            }
        }

        // J10: a tower on a free tile costs its price; one on a used tile is refused; a dragged
        // row of walls is priced per wall; a button the gold can't pay for is off.
        [Fact]
        public void TowersAreBuiltOnFreeTilesAndPaid()
        {
            using (var game = Game.InMission())
            {
                game.Run("click GunTowerButton", "tap 25 30", "click ConfirmButton");
                Assert.Equal(200, GM.GoldCurrency);
                Assert.Equal(TileStatus.Used, GM.Tiles["X:5 Y:6"].Status);
                game.Run("click RocketTowerButton", "tap 25 30", "click ConfirmButton");
                Assert.Equal(200, GM.GoldCurrency);
                Assert.Single(Game.Tagged("Tower"));
                game.Run("click WallButton", "tap 10 45", "wait 0.5", "click RowButton", "drag 10 45 25 45", "click ConfirmButton");
                Assert.Equal(5, Game.Tagged("Tower").Length);
                Assert.Equal(120, GM.GoldCurrency);
                Assert.Contains("button ArtilleryTowerButton (off)", game.Run("wait 0.1", "show"));
                game.Run("click WallButton", "tap 15 30", "wait 0.5", "click RowButton", "drag 15 30 35 30", "click ConfirmButton", "wait 0.1");
                Assert.Equal(9, Game.Tagged("Tower").Length);
                Assert.Equal(40, GM.GoldCurrency);
            }
        }

        // J10: another build button pressed while a row of walls is dragged drops the row.
        [Fact]
        public void AnotherBuildButtonDropsADraggedRow()
        {
            using (var game = Game.InMission())
            {
                game.Run("click WallButton", "tap 10 45", "wait 0.5", "click RowButton", "drag 10 45 25 45",
                         "click GunTowerButton", "tap 25 20", "wait 0.5", "click ConfirmButton", "wait 0.1");
                Assert.Single(Game.Tagged("Tower"));
                Assert.Equal(200, GM.GoldCurrency);
            }
        }

        // J11: an upgrade takes the next level's price and raises the tower; a sale pays half back
        // and frees the tile.
        [Fact]
        public void UpgradeRaisesTheTowerAndSaleRefunds()
        {
            using (var game = Game.InMission())
            {
                game.Run("click GunTowerButton", "tap 25 30", "click ConfirmButton", "tap 25 30");
                var tower = Game.Tagged("Tower")[0].GetComponent<TowerBasis>();
                Assert.Contains("text UpgradeButtonText: 50", game.Run("show"));
                float damage = tower.Damage;
                game.Run("click UpgradeButton");
                Assert.Equal(2, tower.TowerLevel);
                Assert.True(tower.Damage > damage);
                Assert.Equal(150, GM.GoldCurrency);
                Assert.Contains("text UpgradeButtonText: 100", game.Run("show"));
                game.Run("click SellButton", "wait 0.1");
                Assert.Equal(200, GM.GoldCurrency);
                Assert.Empty(Game.Tagged("Tower"));
                Assert.Equal(TileStatus.Free, GM.Tiles["X:5 Y:6"].Status);
            }
        }

        // J15: pause stops game time, 3x runs it three times as fast and takes the pause highlight
        // off, resume restores the speed.
        [Fact]
        public void PauseStopsTimeAndSpeedsScaleIt()
        {
            using (var game = Game.InMission())
            {
                game.Run("click PauseButton");
                float t = Time.time;
                game.Run("wait 1");
                Assert.Equal(t, Time.time);
                game.Run("click Speed3Button");
                Assert.False(GameObject.Find("PauseButtonActive").GetComponent<UnityEngine.UI.Image>().enabled);
                t = Time.time;
                game.Run("wait 1");
                Assert.Equal(3f, Time.time - t, 1);
                game.Run("click PauseButton", "click ResumeButton");
                Assert.Equal(3f, Time.timeScale);
                Assert.True(GameObject.Find("Speed3ButtonActive").GetComponent<UnityEngine.UI.Image>().enabled);
                Assert.False(GameObject.Find("PauseButtonActive").GetComponent<UnityEngine.UI.Image>().enabled);
            }
        }

        // J16: the view button goes to the build view, where the rotate buttons slide away, and back;
        // a swipe turns the action view.
        [Fact]
        public void ViewButtonAndSwipeMoveTheCamera()
        {
            using (var game = Game.InMission())
            {
                game.Run("click ViewButton", "wait 1.5");
                Assert.Equal(90f, Camera.main.transform.eulerAngles.x, 1);
                Assert.Contains("RotateLeftButton is off the screen", game.Run("click RotateLeftButton"));
                Assert.Contains("text CameraView: Build View", game.Run("click ViewButton", "wait 1.5", "show"));
                Assert.Equal(70f, Camera.main.transform.eulerAngles.x, 1);
                game.Run("drag 10 30 30 30", "wait 1.5");
                Assert.Equal(330f, Camera.main.transform.eulerAngles.y, 1);
            }
        }
    }
}
