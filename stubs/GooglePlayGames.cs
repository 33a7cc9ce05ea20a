// Stand-in for the Google Play Games sign-in and leaderboard service: no network. Signing in
// always works, reported scores are kept in memory, the leaderboard screen writes them to the
// log and score queries answer from them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesScore
    {
        public string leaderboardID { get; internal set; }
        public string userID { get; internal set; }
        public long value { get; internal set; }
        public string formattedValue { get; internal set; }

        public override string ToString()
        {
            return leaderboardID + ": " + formattedValue + " (" + userID + ")";
        }
    }

    public class PlayGamesPlatform
    {
        internal const string LocalUserId = "local-player";

        private static PlayGamesPlatform s_Instance = new PlayGamesPlatform();

        private readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return s_Instance; }
        }

        public PlayGamesLocalUser localUser
        {
            get { return m_LocalUser; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static void Activate()
        {
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            m_LocalUser.authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowLeaderboardUI()
        {
            UnityEngine.Debug.Log("Leaderboards:");
            foreach (KeyValuePair<string, long> score in m_Scores)
            {
                UnityEngine.Debug.Log(score.Key + ": " + score.Value);
            }
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount,
            LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // Without a reported score the answer is not valid, but still carries an empty score.
            LeaderboardScoreData data = new LeaderboardScoreData();
            data.Id = leaderboardId;
            data.PlayerScore = new PlayGamesScore { leaderboardID = leaderboardId, userID = LocalUserId, formattedValue = string.Empty };
            long value;
            if (m_LocalUser.authenticated && leaderboardId != null && m_Scores.TryGetValue(leaderboardId, out value))
            {
                data.Valid = true;
                data.PlayerScore.value = value;
                data.PlayerScore.formattedValue = value.ToString();
            }
            if (callback != null)
            {
                callback(data);
            }
        }

        internal void ReportScore(long score, string board, Action<bool> callback)
        {
            bool success = m_LocalUser.authenticated && board != null;
            if (success)
            {
                m_Scores[board] = score;
            }
            if (callback != null)
            {
                callback(success);
            }
        }

        // ---- Host side (stand-in only): read what was reported, start afresh. ----

        /// <summary>
        /// The last score reported to each leaderboard id.
        /// </summary>
        public static IReadOnlyDictionary<string, long> ReportedScores
        {
            get { return s_Instance.m_Scores; }
        }

        /// <summary>
        /// Signs out and forgets every reported score.
        /// </summary>
        public static void ResetForHost()
        {
            s_Instance = new PlayGamesPlatform();
            DebugLogEnabled = false;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public string Id { get; internal set; }
        public PlayGamesScore PlayerScore { get; internal set; }
    }

    public enum LeaderboardStart
    {
        PlayerCentered,
        TopScores
    }

    public enum LeaderboardCollection
    {
        Public,
        Social
    }

    public enum LeaderboardTimeSpan
    {
        Daily,
        Weekly,
        AllTime
    }
}
