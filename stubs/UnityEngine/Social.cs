// Stand-in for Unity's Social API (UnityEngine.Social and the UnityEngine.SocialPlatforms
// interfaces): the active platform, its local user and the forwarding statics the game calls. The
// platform before activation is a local one whose user has id "0", cannot sign in, and whose reports
// fail. Written for this project from the game's calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }

        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ShowLeaderboardUI();

        void ShowAchievementsUI();
    }

    /// <summary>The platform Social uses until another one is activated: nobody can sign in.</summary>
    public sealed class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: no leaderboard screen on the local platform");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: no achievements screen on the local platform");
        }

        private sealed class LocalUser : ILocalUser
        {
            public string id
            {
                get { return "0"; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(false);
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform active = new Local();

        static Social()
        {
            Engine.Resetting += () => active = new Local();
        }

        /// <summary>The platform the statics forward to; null puts the local platform back.</summary>
        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value ?? new Local(); }
        }

        public static ILocalUser localUser
        {
            get { return active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowLeaderboardUI()
        {
            active.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            active.ShowAchievementsUI();
        }
    }
}
