// Stand-in for UnityEngine.Social, the social platform front: it goes to the Google Play Games
// stand-in, sharing its signed-in user and its reported scores.
using System;
using GooglePlayGames;

namespace UnityEngine
{
    public static class Social
    {
        public static PlayGamesLocalUser localUser
        {
            get { return PlayGamesPlatform.Instance.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportScore(score, board, callback);
        }
    }
}
