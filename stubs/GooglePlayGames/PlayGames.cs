// Stand-in for GooglePlayGames (sign-in and leaderboards): it answers through the local social
// platform of the UnityEngine stand-in, where sign-in succeeds as the local player and scores are
// kept in memory.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public class LeaderboardScoreData
    {
        public string Id;
        public IScore PlayerScore;
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : LocalPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            callback?.Invoke(new LeaderboardScoreData { Id = leaderboardId, PlayerScore = PlayerScore(leaderboardId) });
        }
    }
}
