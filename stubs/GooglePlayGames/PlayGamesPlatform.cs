// Stand-in for the Google Play Games plugin's PlayGamesPlatform: a social platform whose sign-in
// succeeds when the environment variable PLAY_GAMES_USER names a user. Scores and achievement
// progress reported while signed in are kept in memory and the callback says true; otherwise it
// says false. The leaderboard and achievement screens print what was reported. Callbacks run at
// once. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        static PlayGamesPlatform()
        {
            Engine.Resetting += () => instance = null;
        }

        private PlayGamesPlatform()
        {
        }

        /// <summary>The platform, created on first use (Activate also makes it Social.Active).</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>The best progress reported for each achievement.</summary>
        public IReadOnlyDictionary<string, double> ReportedProgress
        {
            get { return new Dictionary<string, double>(progress); }
        }

        public void SignOut()
        {
            user.SignOut();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated || string.IsNullOrEmpty(board))
            {
                callback?.Invoke(false);
                return;
            }
            if (!scores.TryGetValue(board, out List<long> list))
            {
                list = new List<long>();
                scores[board] = list;
            }
            list.Add(score);
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated || string.IsNullOrEmpty(achievementID))
            {
                callback?.Invoke(false);
                return;
            }
            // An achievement's progress never goes back.
            if (!this.progress.TryGetValue(achievementID, out double before) || progress > before)
            {
                this.progress[achievementID] = progress;
            }
            callback?.Invoke(true);
        }

        /// <summary>Prints the scores reported to one board.</summary>
        public void ShowLeaderboardUI(string id)
        {
            if (!SignedInToShow("leaderboard"))
            {
                return;
            }
            Debug.Log("Play Games leaderboard " + id + ": " + ScoresText(id));
        }

        /// <summary>Prints the scores reported to every board.</summary>
        public void ShowLeaderboardUI()
        {
            if (!SignedInToShow("leaderboards"))
            {
                return;
            }
            if (scores.Count == 0)
            {
                Debug.Log("Play Games leaderboards: no scores reported");
                return;
            }
            foreach (string board in scores.Keys.OrderBy(k => k, StringComparer.Ordinal))
            {
                Debug.Log("Play Games leaderboard " + board + ": " + ScoresText(board));
            }
        }

        /// <summary>Prints the progress reported for every achievement.</summary>
        public void ShowAchievementsUI()
        {
            if (!SignedInToShow("achievements"))
            {
                return;
            }
            if (progress.Count == 0)
            {
                Debug.Log("Play Games achievements: no progress reported");
                return;
            }
            foreach (string id in progress.Keys.OrderBy(k => k, StringComparer.Ordinal))
            {
                Debug.Log("Play Games achievement " + id + ": " + progress[id].ToString("0.##", CultureInfo.InvariantCulture) + "%");
            }
        }

        private bool SignedInToShow(string screen)
        {
            if (user.authenticated)
            {
                return true;
            }
            Debug.Log("Play Games: cannot show " + screen + ", nobody is signed in");
            return false;
        }

        private string ScoresText(string board)
        {
            if (board == null || !scores.TryGetValue(board, out List<long> list))
            {
                return "no scores reported";
            }
            return string.Join(", ", list.Select(s => s.ToString(CultureInfo.InvariantCulture)));
        }

        private sealed class PlayGamesLocalUser : ILocalUser
        {
            private string name = "";

            /// <summary>"0" while nobody is signed in, as the game reads it; then the user's name.</summary>
            public string id
            {
                get { return authenticated ? name : "0"; }
            }

            public bool authenticated
            {
                get { return name.Length > 0; }
            }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated)
                {
                    string wanted = Environment.GetEnvironmentVariable("PLAY_GAMES_USER");
                    name = string.IsNullOrWhiteSpace(wanted) ? "" : wanted.Trim();
                }
                callback?.Invoke(authenticated);
            }

            public void SignOut()
            {
                name = "";
            }
        }
    }
}
