/*
 * Drives the daily features from the main menu (daily missions, daily challenges, login rewards,
 * the spin wheel and pushed gifts) with text commands, then checks both the live objects and what
 * ZPlayerPrefs holds. Most tests call Restart partway through to prove a value survives a fresh
 * boot, since the same save file is reused. To reach a new day without waiting, a test rewrites a
 * saved date or time in ZPlayerPrefs before restarting, and the next boot reads it back.
 * Random.InitState is called before anything is generated, so the same missions or challenges come
 * up on every run.
 */
using System;
using System.Linq;
using UnityEngine;
using WelbeVel.DailyReward;
using WelbeVel.PushNotificationRewards;
using WelbeVel.SpinTheWheel;
using XMLDATA.Serialize;
using Xunit;

namespace Tests
{
    public class DailyTests
    {
        /// <summary>
        /// Reads the singleton on every access, so after a Restart or a scene load it returns the
        /// current instance and not one captured earlier.
        /// </summary>
        static DailyMissionManager Missions { get { return DailyMissionManager.Instance; } }

        // J21: with 5 levels open there are three missions; a won one pays 1.5x and is marked done;
        // done ones are swapped after the video, 3 times a day, and the count is kept.
        [Fact]
        public void DailyMissionWinPaysMoreAndSwapsStopAtThree()
        {
            using (var game = Game.AtMainMenu())
            {
                UnityEngine.Random.InitState(1);
                // Five unlocked levels is the condition under which the test expects three
                // missions.
                Account.instance.LevelsUnlocked = 5;
                game.Run("click PlayTab", "wait 1", "click DailyMissions", "wait 2");
                // Counts distinct MissionNum values, not list entries, so two entries with the
                // same number count once.
                Assert.Equal(3, Missions.Missions.Mission.Select(m => m.MissionNum).Distinct().Count());
                // The list index is 0-based and the button names are 1-based, so index 0 is
                // clicked as "DailyMission1".
                int first = Missions.Missions.Mission.FindIndex(m => m.MissionNum == 1);
                Assert.True(first >= 0);
                // Opens the mission and builds three gun towers, waiting 0.6 seconds after each so
                // every build finishes before the next.
                game.Run("click DailyMission" + (first + 1), "click DailyStartButton", "wait 8",
                         "click GunTowerButton", "tap 15 10", "click ConfirmButton", "wait 0.6",
                         "click GunTowerButton", "tap 30 10", "click ConfirmButton", "wait 0.6",
                         "click GunTowerButton", "tap 25 20", "click ConfirmButton", "wait 0.6");
                // Taken after building and just before the waves start, so the difference at the
                // end measures only the mission's payout.
                int before = Account.instance.InGameCurrency;
                game.Run("click StartButton", "click Speed3Button", "wait 40");
                // The payout is the level reward times 1.5, rounded to the nearest integer: a
                // reward of 100 gives 150.
                Assert.Equal(before + Mathf.RoundToInt(LevelDifficulty.instance.GetReward() * 1.5f), Account.instance.InGameCurrency);
                game.Run("click MenuButton", "wait 4", "click PlayTab", "wait 1", "click DailyMissions", "wait 2");
                Assert.True(Missions.Missions.Mission[first].MissionCompleted);

                // Each pass sets the flag back to done, because a swap clears it; the counter must
                // then equal the pass number, 1, 2 and 3.
                for (int swap = 1; swap <= 3; swap++)
                {
                    Missions.Missions.Mission[first].MissionCompleted = true;
                    game.Run("click DailyMission" + (first + 1), "wait 3");
                    Assert.False(Missions.Missions.Mission[first].MissionCompleted);
                    Assert.Equal(swap, Missions.Missions.RefreshedByAdCounter);
                }
                // The boot after the restart must read back the count of 3, which proves the count
                // was saved.
                game.Restart();
                game.Run("click StartButton", "wait 3", "click PlayTab", "wait 1", "click DailyMissions", "wait 2");
                Assert.Equal(3, Missions.Missions.RefreshedByAdCounter);
                Missions.Missions.Mission[first].MissionCompleted = true;
                // A fourth swap leaves the mission marked done, because the day's three swaps are
                // used up.
                game.Run("click DailyMission" + (first + 1), "wait 3");
                Assert.True(Missions.Missions.Mission[first].MissionCompleted);
            }
        }

        // J22: a new UTC day makes and saves a new set with its date, each reward its target's
        // share of its own kind's maximum; the same day reads it back.
        [Fact]
        public void ChallengesAreNewEachDayAndKeptWithinIt()
        {
            using (var game = Game.AtMainMenu())
            {
                // The serialized challenge set as first saved today, used as the reference for the
                // checks below.
                var saved = ZPlayerPrefs.GetString("ChallengesData");
                // Only the .Date parts are compared, because the stored value carries a time of
                // day.
                Assert.Equal(DateTime.UtcNow.Date, ZPlayerPrefs.GetString("ChallengesLastDate").XmlDeserializeFromString<DateTime>().Date);
                game.Restart();
                game.Run("click StartButton", "wait 3");
                // Serializing the container again after a same-day restart gives the saved string,
                // so the set was read back and not made anew.
                Assert.Equal(saved, SerializeToString.XmlSerializeToString(UnityEngine.Object.FindObjectOfType<ChallengeAndAchievementManager>().Container));
                // Moving the stored date back one day makes the next boot treat today as a new
                // day.
                ZPlayerPrefs.SetString("ChallengesLastDate", SerializeToString.XmlSerializeToString(DateTime.UtcNow.AddDays(-1)));
                UnityEngine.Random.InitState(99);
                var data = UnityEngine.Object.FindObjectOfType<ChallengeAndAchievementManager>().Data;
                // The held data object gets a maximum of 8 for in-game upgrades during generation
                // and is set back to 5 afterwards, so the table below writes 8 in place of reading
                // that field.
                data.MaxAmountOfInGameUpgrades = 8;
                game.Restart();
                game.Run("click StartButton", "wait 3");
                data.MaxAmountOfInGameUpgrades = 5;
                Assert.NotEqual(saved, ZPlayerPrefs.GetString("ChallengesData"));
                Assert.Equal(DateTime.UtcNow.Date, ZPlayerPrefs.GetString("ChallengesLastDate").XmlDeserializeFromString<DateTime>().Date);
                // Indexed by (int)c.Type in this order: kills, health, missions, menu upgrades,
                // in-game upgrades.
                int[] max = { data.MaxAmountOfKills, data.MaxAmountOfHealth, data.MaxAmountOfMissions, data.MaxAmountOfMenuUpgrades, 8 };
                foreach (var c in UnityEngine.Object.FindObjectOfType<ChallengeAndAchievementManager>().Container.Challenges)
                {
                    Assert.InRange(c.TargetAmount, 1, max[(int)c.Type]);
                    // Integer division of the maximum reward by the kind's maximum, clamped to the
                    // reward range: with a maximum reward of 100, target 3 and maximum 8, 300 / 8
                    // gives 37 before clamping.
                    int reward = Mathf.Clamp(data.MaxRewardAmount * c.TargetAmount / max[(int)c.Type], data.MinRewardAmount, data.MaxRewardAmount);
                    // Accepts the computed reward or up to two less.
                    Assert.InRange(c.RewardAmount, reward - 2, reward);
                }
            }
        }

        /// <summary>
        /// Parses the JSON under "DailyRewardsUI" on every call, so each call sees the latest saved
        /// state as a new object.
        /// </summary>
        static DailyRewardsUI.RewardsSaveData Rewards()
        {
            return SerializeToString.JsonDeserializeFromString<DailyRewardsUI.RewardsSaveData>(ZPlayerPrefs.GetString("DailyRewardsUI"));
        }

        // J23: one day unlocks a UTC day; its claim flies the icons and credits once; the next
        // day stays locked until the date moves.
        [Fact]
        public void LoginRewardIsCreditedOnceAndTheNextWaitsADay()
        {
            using (var game = Game.AtMainMenu())
            {
                var reward = Rewards().GenerateRewards[0];
                Assert.Equal(RewardState.UnLocked, reward.State);
                // Both currencies are read because the reward may come in either one; the check
                // below sums both changes.
                int cash = Account.instance.InGameCurrency, gold = Account.instance.IAPGameCurrency;
                game.Run("click ClaimButton", "wait 4");
                Assert.Equal(reward.ItemAmount, Account.instance.InGameCurrency - cash + Account.instance.IAPGameCurrency - gold);
                Assert.Equal(RewardState.Collected, Rewards().GenerateRewards[0].State);
                // After the claim the button no longer exists, so a second claim can't credit the
                // reward twice.
                Assert.Contains("No button named ClaimButton", game.Run("click ClaimButton"));

                game.Restart();
                game.Run("click StartButton", "wait 3");
                Assert.Equal(RewardState.Locked, Rewards().GenerateRewards[1].State);
                var save = Rewards();
                // The unlock time is stored as Ticks and written back as JSON under the same key;
                // the next boot then reads it and unlocks the second day.
                save.LastUnlockTime = DateTime.UtcNow.AddMinutes(-1).Ticks;
                ZPlayerPrefs.SetString("DailyRewardsUI", SerializeToString.JsonSerializeToString(save));
                game.Restart();
                game.Run("click StartButton", "wait 3");
                Assert.Equal(RewardState.UnLocked, Rewards().GenerateRewards[1].State);
            }
        }

        // J24: a free spin lands on the picked item, pays it, and the count falls and is kept;
        // the premium wheel has no spins and stays shut, however often the wheels are switched;
        // the screen left during a switch reopens on the free wheel.
        [Fact]
        public void SpinPaysItsItemAndLowersTheCount()
        {
            using (var game = Game.AtMainMenu())
            {
                // The login reward popup is closed first, before the spin tab is opened.
                game.Run("click CloseDailyRewards", "click DailySpinTab", "wait 1");
                var wheel = UnityEngine.Object.FindObjectOfType<DailySpin>();
                Assert.Equal(3, wheel.SpinCount);
                int cash = Account.instance.InGameCurrency, gold = Account.instance.IAPGameCurrency;
                game.Run("click SpinButton", "wait 8");
                var item = wheel.WheelItems[wheel.CurrentItem];
                Assert.Equal(2, wheel.SpinCount);
                // The count read from ZPlayerPrefs must match the wheel's, so the lower count was
                // saved and not only held in memory.
                Assert.Equal(2, ZPlayerPrefs.GetInt("DailySpinCount"));
                Assert.Equal(item.Amount, Account.instance.InGameCurrency - cash + Account.instance.IAPGameCurrency - gold);
                game.Run("click ChangeWheelButton", "wait 1");
                Assert.Contains("button SpinButton (off)", game.Run("show"));
                // Switching wheels back and forth several times still leaves the premium spin
                // disabled.
                Assert.Contains("SpinButton is not interactable", game.Run("wait 1", "click ChangeWheelButton", "wait 2", "click ChangeWheelButton", "click SpinButton"));
                game.Run("click SpinBackButton", "wait 1", "click DailySpinTab", "wait 2");
                Assert.True(wheel.gameObject.activeInHierarchy);
                // Reopening the tab shows the free wheel with the premium wheel hidden.
                Assert.False(UnityEngine.Object.FindObjectOfType<ChangeSpinType>().IAPWheel.activeSelf);
                Assert.DoesNotContain("ChangeWheelButton is not interactable", game.Run("click ChangeWheelButton"));
            }
        }

        // J25, J26: a pushed gift is stored, reported to analytics, and read back after a restart;
        // Test's rewarded video shows its reward text.
        [Fact]
        public void PushedGiftIsReportedAndKept()
        {
            using (var game = Game.AtMainMenu())
            {
                Assert.Contains("notification_gifts", game.Run("push chest_normal=1"));
                game.Restart();
                PushNotificationRewardManager.Load();
                // Single requires exactly one gift to have been stored and reloaded.
                var gift = PushNotificationRewardManager.RewardData.Single();
                Assert.Equal("normal", PushNotificationRewardManager.GetKeyValue(gift.Key));
                Assert.Equal("1", gift.Value);

                game.Run("click StartButton", "wait 3", "click OptionsTab", "wait 1", "key Space", "wait 3");
                Assert.Contains("Reward has been given!", game.Run("show"));
            }
        }
    }
}
