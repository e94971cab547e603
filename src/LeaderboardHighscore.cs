/*
 * Shows the player's world and friends ranks on a Google Play Games leaderboard and submits the
 * endless-mode wave score. OnEnable reads the sign-in state, switches between the signed-out and
 * signed-in panels, resets both rank texts and, when signed in, calls FetchScore. LogIn does the
 * same through the LoggedIn callback once authentication succeeds. PostScore runs from Start when
 * PostScoreOnStart is set and reports the higher of the current wave and the stored "EndlessWaves"
 * value. FetchScore loads the player-centered public and social all-time scores and posts again
 * when the stored value beats the public one, so a score earned while signed out reaches the
 * leaderboard after sign-in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase.Analytics;

public class LeaderboardHighscore : MonoBehaviour
{
    #region Inspector Assigned Values

    public LeaderboardData[] LeaderboardIDs;
    public GameObject NotLoggedInState;
    public GameObject NotLoggedInInfoText;
    public GameObject LoggedInState;
    public Text WorldRank;
    public Text SocialRank;
    public bool PostScoreOnStart;

    #endregion
    #region Temporary Values

    private static System.Action<bool> aes;

    #endregion
    #region Serializable Classes

    [System.Serializable]
    public class LeaderboardData
    {
        public string LeaderBoardID;
    }

    #endregion
    #region OnEnable Methods

    void OnEnable()
    {
        // The sign-in state is read each time the object is enabled, so reopening the panel picks
        // up a sign-in that happened since.
        bool loggedIn = Social.localUser.authenticated;
        Debug.Log("Google play logged in: " + loggedIn);

        NotLoggedInState.SetActive(!loggedIn);
        NotLoggedInInfoText.SetActive(!loggedIn);
        LoggedInState.SetActive(loggedIn);

        // Both ranks show "-" until the asynchronous loads in FetchScore fill them in.
        WorldRank.text = "-";
        SocialRank.text = "-";

        if (loggedIn)
        {
            FetchScore();
        }
    }

    void OnDisable()
    {
        WorldRank.text = "-";
        SocialRank.text = "-";

        NotLoggedInInfoText.SetActive(false);
    }

    #endregion
    #region Start Methods

    void Start()
    {
        if(PostScoreOnStart)
            PostScore();
    }

    public void LogIn()
    {
        // Authenticate calls LoggedIn with the result. A failed sign-in leaves the signed-out
        // panels as they are.
        Social.localUser.Authenticate(LoggedIn);
    }

    private void LoggedIn(bool state)
    {
        if (state)
        {
            NotLoggedInState.SetActive(false);
            NotLoggedInInfoText.SetActive(false);
            LoggedInState.SetActive(true);

            FetchScore();
        }
    }
    #endregion

    public void ShowLeaderboard()
    {
        Debug.Log("SHOW");
        Social.ShowLeaderboardUI();
    }

    // submit score
    private void PostScore()
    {
        string leaderboardID = GetLeaderboardID();
        // The best of this wave and the one stored while signed out is the score.
        int score = Mathf.Max(TDGameManager.instance.CurrentWave, ZPlayerPrefs.GetInt("EndlessWaves"));

        // When not signed in, the best wave is stored locally so FetchScore can post it later,
        // after sign-in.
        if (!Social.localUser.authenticated)
        {
            ZPlayerPrefs.SetInt("EndlessWaves", score);
        }

        if (string.IsNullOrEmpty(leaderboardID))
        {
            Debug.LogError("Leaderboard ID is empty!");
        }

        Social.ReportScore(score, leaderboardID, (success) => {

            Debug.Log("Post score success: " + success);
        });
    }

    private string GetLeaderboardID()
    {
        return "LEADERBOARD_ID_PLACEHOLDER";
    }

    // Get Score
    void FetchScore()
    {
        // Load world rank
        string leaderboardID = GetLeaderboardID();

        if (string.IsNullOrEmpty(leaderboardID))
        {
            return;
        }

        PlayGamesPlatform.Instance.LoadScores(
            leaderboardID,
            LeaderboardStart.PlayerCentered,
            100,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime,
            (data) => {
                // A rank of 0 is shown as "-", the same text used before loading.
                WorldRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();
                Debug.Log("Load global rank success");

                int currentScore = ZPlayerPrefs.GetInt("EndlessWaves");

                // Example: with 12 waves stored and 9 on the leaderboard, PostScore runs again and
                // reports max(current wave, 12).
                if (currentScore > data.PlayerScore.value)
                {
                    PostScore();
                }
           }
        );
        
        // Load social rank
        PlayGamesPlatform.Instance.LoadScores(
            leaderboardID,
            LeaderboardStart.PlayerCentered,
            100,
            LeaderboardCollection.Social,
            LeaderboardTimeSpan.AllTime,
            (data) => {
                SocialRank.text = data.PlayerScore.rank == 0 ? "-" : data.PlayerScore.rank.ToString();
                Debug.Log("Load social rank success");
            }
        );
        
    }
}
