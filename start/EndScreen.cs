/*
 * Builds the canvas that sits over the battle at sorting order 20. It holds the EndScreen
 * component with its result panel: victory, defeat and arena titles; normal and endless info
 * panels; reward texts; buttons; backgrounds; and music. The same canvas also gets the rate
 * prompt. Anything shown only in some outcomes starts inactive, as does the whole result panel.
 * Leaderboard fills the window that the leaderboard button opens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    public static partial class Scenes
    {
        // The result screen over the battle, and the rate prompt.
        static void EndScreen()
        {
            var canvas = Canvas("EndScreenCanvas", null, 20);
            // Inside Scenes, the name EndScreen means this method, so global:: is needed to reach
            // the component type.
            var end = canvas.gameObject.AddComponent<global::EndScreen>();
            var parent = Panel("EndScreenPanel", canvas.transform);
            parent.gameObject.AddComponent<Image>();
            end.ParentObject = parent.gameObject;
            end.VictoryText = Text("Victory", parent, "VICTORY").gameObject;
            end.DefeatText = Text("Defeat", parent, "DEFEAT").gameObject;
            end.EndlessText = Text("EndlessEnd", parent, "ARENA OVER").gameObject;
            // All three titles start hidden.
            end.VictoryText.SetActive(false); end.DefeatText.SetActive(false); end.EndlessText.SetActive(false);
            var normal = Panel("NormalInfo", parent);
            end.NormalInfo = normal.gameObject;
            end.GameTime = Text("GameTime", normal);
            end.EnemiesDefeated = Text("EnemiesDefeated", normal);
            end.Reward = Text("Reward", parent);
            // The tween's end value scales the reward text to 1.3 times its size.
            end.Reward.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>().endValueV3 = Vector3.one * 1.3f;
            end.DubbleRewardTextColor = Color.yellow;
            var endless = Panel("EndlessInfo", parent);
            end.EndlessInfo = endless.gameObject;
            end.GameTimeElapsed = Text("TimeElapsed", endless);
            end.CurrentEnemiesDefeated = Text("ShipsSunk", endless);
            end.NextWaveTarget = Text("NextWaveTarget", endless);
            end.NextReward = Text("NextReward", endless);
            // The endless panel starts hidden, while the normal panel stays active.
            endless.gameObject.SetActive(false);
            end.RewardVideo = Button("DoubleRewardButton", parent, "Watch video: double reward");
            // The empty label creates a Text child, which the next line looks up; with a null
            // label GetComponentInChildren would return null.
            end.ContineAndReplayBtn = Button("ContinueButton", parent, "");
            end.ContineAndReplayText = end.ContineAndReplayBtn.GetComponentInChildren<Text>();
            end.MainMenuButton = Button("MenuButton", parent, "Menu");
            end.VictoryBG = Rect("VictoryBG", parent).gameObject.AddComponent<RawImage>();
            end.neutralBG1 = Rect("NeutralBG1", parent).gameObject.AddComponent<RawImage>();
            end.neutralBG2 = Rect("NeutralBG2", parent).gameObject.AddComponent<RawImage>();
            end.defeatBG = Rect("DefeatBG", parent).gameObject.AddComponent<RawImage>();
            end.VictoryMusic = Clip("VictoryMusic");
            end.DefeatMusic = Clip("DefeatMusic");
            end.EndlessLeaderBoardBtn = Button("LeaderboardButton", parent, "Leaderboard").gameObject;
            end.EndlessLeaderBoardWindow = Panel("LeaderboardWindow", parent).gameObject;
            // The listener only opens the leaderboard window; nothing in this method closes it.
            end.EndlessLeaderBoardBtn.GetComponent<Button>().onClick.AddListener(() => end.EndlessLeaderBoardWindow.SetActive(true));
            Leaderboard(end.EndlessLeaderBoardWindow.transform);
            end.EndlessLeaderBoardWindow.SetActive(false);
            // The result panel starts hidden, and the rate screen stays a separate child of the
            // canvas.
            parent.gameObject.SetActive(false);

            var rate = canvas.gameObject.AddComponent<RateScreen>();
            rate.Screen = Panel("RateScreen", canvas.transform).gameObject;
            Text("RateQuestion", rate.Screen.transform, "Enjoying the game? Rate it!");
            // Rate and NotNow are passed as method groups, so the buttons call them directly.
            Button("RateButton", rate.Screen.transform, rate.Rate, "Rate");
            Button("NotNowButton", rate.Screen.transform, rate.NotNow, "Not now");
            // This button sits directly on the canvas, outside the hidden rate screen, so it
            // starts visible.
            rate.RateButton = Button("RateLaterButton", canvas.transform, rate.Rate, "Rate us").gameObject;
            rate.Screen.SetActive(false);
        }

        // The Arena's leaderboard: sign-in state, the ranks, and the button that shows the board.
        static void Leaderboard(Transform window)
        {
            var board = window.gameObject.AddComponent<LeaderboardHighscore>();
            // Only one leaderboard id is set.
            board.LeaderboardIDs = new[] { new LeaderboardHighscore.LeaderboardData { LeaderBoardID = "arena_waves" } };
            board.NotLoggedInState = Panel("NotLoggedIn", window).gameObject;
            // The info text sits directly under the window, not inside the NotLoggedIn panel.
            board.NotLoggedInInfoText = Text("NotLoggedInInfo", window, "Sign in to post your score").gameObject;
            Button("SignInButton", board.NotLoggedInState.transform, board.LogIn, "Sign in");
            board.LoggedInState = Panel("LoggedIn", window).gameObject;
            board.WorldRank = Text("WorldRank", board.LoggedInState.transform);
            board.SocialRank = Text("SocialRank", board.LoggedInState.transform);
            board.PostScoreOnStart = true;
            var show = Button("ShowLeaderboardButton", board.LoggedInState.transform, "Show leaderboard");
            // ShowLeaderboardsUI is handed the very button it sits on.
            show.gameObject.AddComponent<ShowLeaderboardsUI>().UIButton = show;
        }
    }
}
