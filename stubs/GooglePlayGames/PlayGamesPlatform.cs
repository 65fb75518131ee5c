// Google Play Games stand-in: the platform (sign-in with a local player, achievements through Social) and its configuration.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Signs in a local player; progress goes into Social.ReportedProgress and increments into
    /// IncrementedSteps (and the progress) while signed in; saved games are files (see LocalSavedGameClient).
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;

        /// <summary>Steps added per achievement id, for tests to read (and clear).</summary>
        public static readonly Dictionary<string, int> IncrementedSteps = new Dictionary<string, int>();

        /// <summary>
        /// One fixed local player stands in for the signed-in Google account that the real
        /// PlayGamesPlatform reports.
        /// </summary>
        readonly LocalUser _user = new LocalUser("local-play-games-player", "Local Player");
        readonly LocalSocialPlatform _local;
        readonly LocalSavedGameClient _savedGame;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            _local = new LocalSocialPlatform(_user);
            _savedGame = new LocalSavedGameClient(configuration.EnableSavedGames, () => _user.authenticated);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
                return _instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _user; } }

        public ISavedGameClient SavedGame { get { return _savedGame; } }

        public bool IsAuthenticated()
        {
            return _user.authenticated;
        }

        public void SignOut()
        {
            _user.authenticated = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _local.ReportProgress(achievementID, progress, callback);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            // Unlike the real IncrementAchievement, which sends the steps to the Play Games
            // service, this stub only counts them here, and only while signed in with a non-empty
            // id.
            bool reported = _user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (reported)
            {
                int before;
                IncrementedSteps.TryGetValue(achievementID, out before);
                IncrementedSteps[achievementID] = before + steps;
                // The game's achievements count 100 steps: the platform's progress in percent.
                double progress;
                Social.ReportedProgress.TryGetValue(achievementID, out progress);
                Social.ReportedProgress[achievementID] = Math.Min(100, progress + steps);
                Debug.Log("PlayGames: " + achievementID + " incremented by " + steps + " steps");
            }
            if (callback != null)
                callback(reported);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            _local.LoadAchievementDescriptions(callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            _local.LoadAchievements(callback);
        }

        public void ShowAchievementsUI()
        {
            _local.ShowAchievementsUI();
        }

        public override string ToString()
        {
            return "PlayGamesPlatform";
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool _enableSavedGames;

            public Builder EnableSavedGames()
            {
                _enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = _enableSavedGames };
            }
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
