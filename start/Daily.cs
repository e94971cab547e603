/*
 * Builds the main menu's daily features into a given canvas: a pool of flying reward icons, the
 * login-reward calendar, the free and premium spin wheels, and a rewarded-video test object.
 * DailyMissions separately builds the mission box into a transform it is given. Shared templates
 * come from Data.Cached under a string key, with a lambda that creates them. Fields that a
 * component may keep non-public are filled by name through Set. Windows stay active while their
 * children are built and are switched off afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.DailyReward;
using WelbeVel.Effects;
using WelbeVel.Pool.Impl;
using WelbeVel.ShaderFx;
using WelbeVel.SpinTheWheel;
using WelbeVel.UI;
using static Start.Build;

namespace Start
{
    public static partial class Scenes
    {
        // The daily parts of the main menu: login rewards with their flying icons, the spin wheels,
        // the daily challenges, and the rewarded-video test.
        static void Daily(Canvas canvas, Transform spinPage, Transform options)
        {
            canvas.gameObject.AddComponent<ZenmerexMenuManager>();
            // The challenge manager sits at the scene root, outside the canvas.
            Obj("ChallengeManager").AddComponent<ChallengeAndAchievementManager>().Data = Data.Cached("challenges", () => ScriptableObject.CreateInstance<ChallengeData>());

            var feedback = Panel("FeedBack", canvas.transform);
            feedback.gameObject.AddComponent<ComponentPool>();
            var feedbackManager = feedback.gameObject.AddComponent<FeedBackManager>();
            // The string names must match the FeedBackManager fields exactly, or Set throws.
            Set(feedbackManager, "parent", feedback);
            Set(feedbackManager, "feedbackObject", FeedBackIcon());
            Set(feedbackManager, "goldSprite", Sprite("Gold"));
            Set(feedbackManager, "cashSprite", Sprite("Cash"));
            // Both targets are created here as children of the feedback panel and positioned just
            // below. Anchors are left at their defaults, so the offsets of (-800, 480) and (-650,
            // 480) are measured from the panel's anchor point.
            Set(feedbackManager, "goldPosition", Rect("GoldTarget", feedback));
            Set(feedbackManager, "cashPosition", Rect("CashTarget", feedback));
            ((RectTransform)feedback.Find("CashTarget")).anchoredPosition = new Vector2(-800, 480);
            ((RectTransform)feedback.Find("GoldTarget")).anchoredPosition = new Vector2(-650, 480);

            var window = Panel("DailyRewards", canvas.transform);
            var rewards = window.gameObject.AddComponent<DailyRewardsUI>();
            // The data holds two random rewards: money with id 1, 50 to 200, priority 1; and gold
            // with id 2, 5 to 30, priority 2.
            rewards.DailyRewardsData = Data.Cached("dailyrewards", () =>
            {
                var d = ScriptableObject.CreateInstance<DailyRewardsData>();
                var money = ScriptableObject.CreateInstance<MoneyReward>();
                money.id = 1; money.AmountMinMax = new WelbeVel.Tools.MinMaxInt { Min = 50, Max = 200 }; money.RewardPriority = 1;
                var gold = ScriptableObject.CreateInstance<GoldReward>();
                gold.id = 2; gold.AmountMinMax = new WelbeVel.Tools.MinMaxInt { Min = 5, Max = 30 }; gold.RewardPriority = 2;
                d.RandomRewards.Add(money);
                d.RandomRewards.Add(gold);
                return d;
            });
            // CollectButton builds a root object, so the cached template has no parent.
            rewards.CollectButtonPrefab = Data.Cached("collectbutton", () => CollectButton("DayButton"));
            rewards.SpawnParent = Panel("Days", window);
            // The final-day button is built at the root and then moved under the window. Because
            // worldPositionStays is false, it keeps its local layout.
            rewards.FinalCollectButton = CollectButton("FinalDay");
            rewards.FinalCollectButton.transform.SetParent(window, false);
            rewards.DaysCountDownObject = Panel("DaysToGo", window, false).gameObject;
            rewards.DaysCountDown = Text("DaysToGoText", rewards.DaysCountDownObject.transform);
            // The ScrollRect sits on the window itself and scrolls the Days panel, where the day
            // buttons are spawned.
            rewards.ScrollRect = window.gameObject.AddComponent<ScrollRect>();
            rewards.ScrollRect.content = (RectTransform)rewards.SpawnParent;
            rewards.MaxDays = 5;
            rewards.CloseWindowAfterClaim = true;
            Button("CloseDailyRewards", window, () => window.gameObject.SetActive(false), "Close");
            // The window starts hidden, and its close button hides it again. DailyRewardInitialize
            // is given the UI through its DailyRewardsUI field.
            window.gameObject.SetActive(false);
            Obj("DailyRewardInitialize", canvas.transform).AddComponent<DailyRewardInitialize>().DailyRewardsUI = rewards;

            SpinWheels(spinPage);

            var test = Obj("RewardVideoTest", options).AddComponent<Test>();
            // The test's text label is a child of the test object, which sits under the options
            // transform.
            test.RewardVideoText = Text("RewardVideoText", test.transform);
        }

        /// <summary>
        /// Finds a public or non-public instance field by exact name on the runtime type of target.
        /// A wrong name makes GetField return null, so the SetValue call throws
        /// NullReferenceException. A value of the wrong type makes SetValue throw
        /// ArgumentException.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }

        static GameObject FeedBackIcon()
        {
            // The icon template has a RectTransform, an Image that takes no raycasts, and a
            // FeedBackObject.
            return Data.Cached("feedbackicon", () =>
            {
                var go = new GameObject("FeedBackIcon", typeof(RectTransform));
                go.AddComponent<Image>().raycastTarget = false;
                go.AddComponent<FeedBackObject>();
                return go;
            });
        }

        // A day of the login calendar: its three looks, texts, icon and claim button.
        static DailyRewardCollectButton CollectButton(string name)
        {
            // A null parent leaves the button at the root, which is why the final-day button must
            // be reparented after it is built.
            var rt = Rect(name, null);
            var b = rt.gameObject.AddComponent<DailyRewardCollectButton>();
            // The three state objects are children named Locked, Open and Collected.
            b.close = Obj("Locked", rt); b.open = Obj("Open", rt); b.done = Obj("Collected", rt);
            b.DayText = Text("Day", rt);
            b.ItemNameText = Text("ItemName", rt);
            b.ItemAmountText = Text("ItemAmount", rt);
            // This text is a child of the Collected object, so it is visible only while that
            // object is active.
            b.CollectedText = Text("CollectedText", b.done.transform, "Collected");
            b.Glow = Image("Glow", rt);
            b.Icons = new[] { Image("Icon", rt) };
            b.Cross = Image("Cross", rt);
            b.BlackAndWhiteOverlay = Image("Overlay", rt);
            b.LockImage = Image("Lock", rt);
            // The same UIButton is stored twice: as the ClaimButton GameObject and as the only
            // entry in Buttons.
            var claim = Button<UIButton>("ClaimButton", rt, "Claim");
            b.ClaimButton = claim.gameObject;
            b.Buttons = new[] { claim };
            b.Animator = rt.gameObject.AddComponent<Animator>();
            return b;
        }

        static DailyMissionUI DailyMissions(Transform box)
        {
            // The manager sits at the scene root, and it and the UI are given references to each
            // other.
            var manager = Obj("DailyMissionManager").AddComponent<DailyMissionManager>();
            var ui = box.gameObject.AddComponent<DailyMissionUI>();
            manager.UI = ui;
            ui.Manager = manager;
            ui.DailyMissionsWindow = Panel("DailyMissionsWindow", box).gameObject;
            ui.WarningWindow = Panel("DailyMissionsWarning", box).gameObject;
            Text("DailyMissionsWarningText", ui.WarningWindow.transform, "Open 5 missions to play daily missions.");
            // Builds three boxes numbered 1 to 3. Their names, such as DailyMission2 or
            // DailyMissionSwap3, are the names a command uses to click them.
            for (int i = 1; i <= 3; i++)
            {
                var entry = Panel("DailyMissionBox" + i, ui.DailyMissionsWindow.transform, false);
                var watch = Obj("WatchAd" + i, entry);
                ui.MissionBoxes.Add(new DailyMissionBox
                {
                    StartBtn = Button("DailyMission" + i, entry, ""),
                    MissionNameText = Text("DailyMissionName" + i, entry),
                    RewardAmountText = Text("DailyMissionReward" + i, entry),
                    Selected = Obj("DailyMissionSelected" + i, entry),
                    CGroup = entry.gameObject.AddComponent<CanvasGroup>(),
                    WatchAd = watch,
                    AdRefresh = Button("DailyMissionSwap" + i, watch.transform, "Watch a video for a new mission"),
                });
            }
            // Start and Close sit inside the missions window, so they hide along with it.
            ui.StartGameBtn = Button("DailyStartButton", ui.DailyMissionsWindow.transform, "Start");
            ui.CloseWindowBtn = Button("DailyCloseButton", ui.DailyMissionsWindow.transform, "Close");
            ui.DailyMissionsWindow.SetActive(false);
            ui.WarningWindow.SetActive(false);
            return ui;
        }

        // The free wheel of daily spins, the premium wheel of paid spins, and the flip between them.
        static void SpinWheels(Transform page)
        {
            // Both wheels share the single SpinButton created here.
            var change = page.gameObject.AddComponent<ChangeSpinType>();
            var spin = Button<UIButton>("SpinButton", page, "Spin");
            change.SpinBtn = spin;
            change.FreeWheel = Obj("FreeWheel", page);
            // The free wheel starts with 3 daily spins. The premium wheel starts with 0, and both
            // its script and its object begin disabled.
            change.FreeWheelScript = Wheel<DailySpin>(change.FreeWheel, spin, 3);
            change.IAPWheel = Obj("PremiumWheel", page);
            change.IAPWheelScript = Wheel<PaidSpin>(change.IAPWheel, spin, 0);
            change.IAPWheelScript.enabled = false;
            change.IAPWheel.SetActive(false);
            change.BackBtn = Button<UIButton>("SpinBackButton", page, "Back");
            change.ChangeWheelBtn = Button<UIButton>("ChangeWheelButton", page, "Premium");
            change.ChangeWheelBtn.onClick.AddListener(() => change.OnChangeSpinType());
            change.FreeSpinBtn = Obj("FreeSpinBadge", page);
            // The one buy object is both the only entry in IAPBuyButtons and BuyIAPSpins.
            change.IAPBuyButtons.Add(Obj("BuySpins", page));
            change.BuyIAPSpins = change.IAPBuyButtons[0];
            change.DailySpinSign = Sprite("DailySpins");
            change.IAPSpinSign = Sprite("PremiumSpins");
            change.Sign = Image("SpinSign", page);
            // This picks up the "Premium" label, which Button created as a child of the
            // change-wheel button.
            change.IAPSpinBtnText = change.ChangeWheelBtn.GetComponentInChildren<Text>();
            change.TweenStartPos = Obj("SpinTweenStart", page).transform;
            change.TweenEndPos = Obj("SpinTweenEnd", page).transform;
            // Only the end point is moved, to world x 300; the start point stays at the page's
            // origin.
            change.TweenEndPos.position = new Vector3(300, 0, 0);
        }

        /// <summary>
        /// The constraint allows either DailySpin or any subclass of it, such as PaidSpin. Child
        /// names are prefixed with the object's name, so the two wheels' parts stay distinct, for
        /// example FreeWheelDisc and PremiumWheelDisc.
        /// </summary>
        static T Wheel<T>(GameObject go, Button spin, int dailySpins) where T : DailySpin
        {
            go.AddComponent<AudioSource>();
            var wheel = go.AddComponent<T>();
            wheel.DailySpins = dailySpins;
            wheel.SpinButton = spin;
            wheel.Wheel = Obj(go.name + "Disc", go.transform);
            wheel.WheelImage = wheel.Wheel.AddComponent<Image>();
            wheel.SpinCounterText = Text(go.name + "Spins", go.transform);
            wheel.SpinEffect = Obj(go.name + "Effect", go.transform);
            wheel.StartWheelSound = Clip("WheelStart");
            // One spin lasts 4 with the OutCubic ease, and the curve is linear from (0, 0) to (1,
            // 1).
            wheel.duration = 4; wheel.totalSpins = 8;
            wheel.EaseType = DG.Tweening.Ease.OutCubic;
            wheel.SpinCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            wheel.WaveFx = Obj(go.name + "Wave", go.transform).AddComponent<WaveFx>();
            wheel.WaveFx.Background = Image(go.name + "WaveBackground", wheel.WaveFx.transform);
            wheel.TextShakeEffect = Obj(go.name + "Prize", go.transform).AddComponent<TextShakeEffect>();
            wheel.TextShakeEffect.Text = Text(go.name + "PrizeText", wheel.TextShakeEffect.transform);
            var items = new List<WheelItemBase>();
            // Each tuple is a reward type, an amount and a chance. Chance runs from 4 for 50 cash
            // down to 1 for each of the three largest prizes, and the six chances add up to 12.
            var prizes = new[] { (FeedBackInfo.FeedBackType.Cash, 50, 4), (FeedBackInfo.FeedBackType.Cash, 100, 3), (FeedBackInfo.FeedBackType.Gold, 5, 2), (FeedBackInfo.FeedBackType.Cash, 250, 1), (FeedBackInfo.FeedBackType.Gold, 20, 1), (FeedBackInfo.FeedBackType.Cash, 500, 1) };
            for (int i = 0; i < prizes.Length; i++)
            {
                var item = Obj(go.name + "Item" + i, wheel.Wheel.transform).AddComponent<WheelItemBase>();
                (item.RewardType, item.Amount, item.Chance) = prizes[i];
                item.AmountText = Text(go.name + "ItemText" + i, item.transform);
                item.WinningEffect = Obj(go.name + "ItemWin" + i, item.transform);
                // Every winning effect starts hidden.
                item.WinningEffect.SetActive(false);
                items.Add(item);
            }
            // Array order matches the names Item0 to Item5 and the order of prizes.
            wheel.WheelItems = items.ToArray();
            return wheel;
        }
    }
}
