// Stand-in for the Google Play Games plugin: not its code; written from what the game's scripts call.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The Google Play Games platform. Nobody is signed in unless SignIn is called (by the start or a
    /// test); the UI calls only count how often they were asked for. Activated, it is the engine's social
    /// platform: its user's sign-in and its achievements and leaderboards answer as signed in or not.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform s_Instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return s_Instance ?? (s_Instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration)); }
        }

        public PlayGamesClientConfiguration Configuration { get; private set; }
        public bool IsActive { get; private set; }
        public int AchievementsUIShown { get; private set; }
        public int LeaderboardUIShown { get; private set; }

        private string m_DisplayName;
        private string m_AccessToken;

        private PlayGamesPlatform(PlayGamesClientConfiguration aConfiguration)
        {
            Configuration = aConfiguration;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration aConfiguration)
        {
            s_Instance = new PlayGamesPlatform(aConfiguration);
        }

        public static PlayGamesPlatform Activate()
        {
            Instance.IsActive = true;
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return new PlayGamesUser(this); } }

        /// <summary>Signed out, the reports fail; signed in, they are taken (nothing is kept).</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(IsAuthenticated());
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(IsAuthenticated());
        }

        /// <summary>No achievement is ever loaded.</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null) callback(new IAchievement[0]);
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        /// <summary>The player as the platform knows it; signing in succeeds only when SignIn was called.</summary>
        private sealed class PlayGamesUser : ILocalUser
        {
            private readonly PlayGamesPlatform m_Platform;
            public PlayGamesUser(PlayGamesPlatform aPlatform) { m_Platform = aPlatform; }
            public string userName { get { return m_Platform.GetUserDisplayName(); } }
            public string id { get { return m_Platform.IsAuthenticated() ? m_Platform.GetUserDisplayName() : string.Empty; } }
            public bool authenticated { get { return m_Platform.IsAuthenticated(); } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(m_Platform.IsAuthenticated()); }
        }

        /// <summary>A leaderboard whose scores load only when signed in, the player's score being 0.</summary>
        private sealed class PlayGamesLeaderboard : ILeaderboard
        {
            private readonly PlayGamesPlatform m_Platform;
            public PlayGamesLeaderboard(PlayGamesPlatform aPlatform) { m_Platform = aPlatform; }
            public string id { get; set; }
            public UnityEngine.SocialPlatforms.Range range { get; set; }
            public IScore localUserScore { get { return new PlayGamesScore(); } }
            public void LoadScores(Action<bool> callback) { if (callback != null) callback(m_Platform.IsAuthenticated()); }
        }

        private sealed class PlayGamesScore : IScore
        {
            public long value { get; set; }
        }

        /// <summary>Signs the player in as the given Google Play user (stand-in only).</summary>
        public void SignIn(string aDisplayName, string aAccessToken)
        {
            m_DisplayName = aDisplayName;
            m_AccessToken = aAccessToken;
        }

        public void SignOut()
        {
            m_DisplayName = null;
            m_AccessToken = null;
        }

        public bool IsAuthenticated()
        {
            return m_AccessToken != null;
        }

        public string GetAccessToken()
        {
            return m_AccessToken;
        }

        public string GetUserDisplayName()
        {
            return m_DisplayName ?? string.Empty;
        }

        public void ShowAchievementsUI()
        {
            AchievementsUIShown++;
        }

        public void ShowLeaderboardUI()
        {
            LeaderboardUIShown++;
        }

        public void ShowLeaderboardUI(string aLeaderboardId, LeaderboardTimeSpan aSpan, Action<UIStatus> aCallback)
        {
            LeaderboardUIShown++;
            if (aCallback != null)
                aCallback(UIStatus.Valid);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum UIStatus
    {
        Valid = 1,
        InternalError = -2,
        NotAuthorized = -3
    }

    /// <summary>How the platform is set up; only the saved-games switch is kept.</summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            private bool m_EnableSavedGames;

            public Builder EnableSavedGames()
            {
                m_EnableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = m_EnableSavedGames };
            }
        }
    }
}
