// Stand-in for the engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): it hands every call to the Google Play Games stand-in, the only platform here.
using System;
using GooglePlayGames;

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get { return PlayGamesPlatform.Instance.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Nothing from Game Center is used: this only gives SettingsCanvas's `using` a namespace to name.
    internal static class GameCenterNamespace
    {
    }
}
