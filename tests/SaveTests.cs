/*
 * Checks a save round trip: progress fields set on the running Account are written by SaveData,
 * the game restarts, and the Account then in place must be a different object with the same
 * values.
 */
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        // J2: what Account saves is what a new Account loads, through ZPlayerPrefs and the XML blocks.
        [Fact]
        public void ProgressSavedByAccountIsLoadedByANewAccount()
        {
            using (var game = new Game())
            {
                game.Boot();
                var account = Account.instance;
                account.InGameCurrency = 1234;
                account.LevelsUnlocked = 7;
                account.towerLevel.RocketTowerLevel = 2;
                account.AbilityData.MineAmount = 3;
                account.flagshipLevels.AirshipLevel = 1;
                account.SaveData();
                game.Restart();

                var loaded = Account.instance;
                // NotSame proves Restart replaced the singleton, so the equalities below come from
                // loading and not from the old object still in memory.
                Assert.NotSame(account, loaded);
                Assert.Equal(1234, loaded.InGameCurrency);
                Assert.Equal(7, loaded.LevelsUnlocked);
                Assert.Equal(2, loaded.towerLevel.RocketTowerLevel);
                Assert.Equal(3, loaded.AbilityData.MineAmount);
                Assert.Equal(1, loaded.flagshipLevels.AirshipLevel);
            }
        }
    }
}
