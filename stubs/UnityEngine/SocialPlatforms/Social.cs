// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform where sign-in
// succeeds as the local player and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string userName { get; } string id { get; } }
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface IScore { string leaderboardID { get; } long value { get; } int rank { get; } string userID { get; } }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get { return "Local Player"; } }
        public string id { get { return "local"; } }
        public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Social: signed in as " + userName); callback?.Invoke(true); }
        public void SignOut() { authenticated = false; }
    }

    public class Score : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public int rank { get; set; }
        public string userID { get; set; }
    }

    // Keeps each board's best score of each user in memory; every platform of this stand-in
    // shares the one local player and the one store.
    public class LocalPlatform : ISocialPlatform
    {
        public static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();
        static readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated || string.IsNullOrEmpty(board)) { callback?.Invoke(false); return; }
            if (!Boards.TryGetValue(board, out var b)) Boards[board] = b = new Dictionary<string, long>();
            if (!b.TryGetValue(user.id, out var old) || score > old) b[user.id] = score;
            Debug.Log("Social: score " + score + " posted to " + board);
            callback?.Invoke(true);
        }
        public Score PlayerScore(string board)
        {
            if (!Boards.TryGetValue(board, out var b) || !b.TryGetValue(user.id, out var v)) return new Score { leaderboardID = board, userID = user.id };
            return new Score { leaderboardID = board, userID = user.id, value = v, rank = 1 + b.Values.Count(x => x > v) };
        }
        /// <summary>
        /// Logs every board's scores, best first, and opens no leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard shown");
            foreach (var kv in Boards) foreach (var s in kv.Value.OrderByDescending(x => x.Value)) Debug.Log("  " + kv.Key + ": " + s.Key + " " + s.Value);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }

    // Stands in for the device's Java bridge: calls are printed, nothing runs.
    public class AndroidJavaObject
    {
        public readonly string ClassName;
        public AndroidJavaObject(string className) { ClassName = className; }
        public void Call(string method, params object[] args) { Debug.Log("Android: " + ClassName + "." + method); }
        /// <summary>
        /// Returns default(T), not a result from Java.
        /// </summary>
        public T Call<T>(string method, params object[] args) { Call(method, args); return default(T); }
        public void CallStatic(string method, params object[] args) { Debug.Log("Android: " + ClassName + "." + method + "(" + string.Join(", ", args) + ")"); }
        /// <summary>
        /// For AndroidJavaObject it gives a new object named after the class and field, and
        /// default(T) for any other type, where Unity reads the static field from Java.
        /// </summary>
        public T GetStatic<T>(string field) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + field) : default(T); }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
