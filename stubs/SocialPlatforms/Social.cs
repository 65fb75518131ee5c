// Social stand-in (UnityEngine.SocialPlatforms, UnityEngine.Social): a local platform whose sign-in always succeeds; its achievements (achievements.txt) and their progress kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser extends IUserProfile and adds friends, underage and an
    /// Authenticate(Action&lt;bool&gt;) overload; this stub has only the members shown.
    /// </summary>
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares score, leaderboard and user members such as
    /// ReportScore, LoadScores, LoadUsers and ShowLeaderboardUI. Only localUser and the achievement
    /// members are kept here.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The player of this machine: Authenticate signs in at once.</summary>
    public class LocalUser : ILocalUser
    {
        public LocalUser(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }

        public string id { get; private set; }

        public string userName { get; private set; }

        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            if (callback != null)
                callback(true, null);
        }
    }

    /// <summary>An achievement as the local platform keeps it.</summary>
    public class LocalAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; internal set; }

        public void ReportProgress(Action<bool> callback)
        {
            Social.ReportProgress(id, percentCompleted, callback);
        }
    }

    /// <summary>
    /// The platform Social uses until another is made active: sign-in succeeds with a local player,
    /// progress goes into Social.ReportedProgress (only while signed in, and logged), the achievements
    /// load as the platform knows them (Social.KnownAchievements at their progress), the achievements
    /// UI is only logged.
    /// </summary>
    public class LocalSocialPlatform : ISocialPlatform
    {
        readonly LocalUser _user;

        public LocalSocialPlatform() : this(new LocalUser("local-player", "Local Player"))
        {
        }

        public LocalSocialPlatform(LocalUser user)
        {
            _user = user;
        }

        public ILocalUser localUser { get { return _user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool reported = _user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (reported)
            {
                Social.ReportedProgress[achievementID] = progress;
                Debug.Log("Social: progress of " + achievementID + " reported: " + progress + " %");
            }
            if (callback != null)
                callback(reported);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            if (callback != null)
                callback(new IAchievementDescription[0]);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback == null)
                return;
            if (!_user.authenticated)
            {
                callback(new IAchievement[0]);
                return;
            }
            callback(Social.KnownAchievements.Select(id =>
            {
                double progress;
                Social.ReportedProgress.TryGetValue(id, out progress);
                return (IAchievement)new LocalAchievement { id = id, percentCompleted = progress };
            }).ToArray());
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI shown");
        }

        public override string ToString()
        {
            return "Local";
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform _active;
        static string[] _known;

        /// <summary>The platform's progress per achievement id (none: 0 %), for tests to read (and clear).</summary>
        public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();

        /// <summary>The ids of the platform's achievements: the game's, one a line in stubs/SocialPlatforms/achievements.txt.</summary>
        public static string[] KnownAchievements
        {
            get
            {
                if (_known == null)
                {
                    using (var reader = new System.IO.StreamReader(typeof(Social).Assembly.GetManifestResourceStream("SocialPlatforms.achievements.txt")))
                        _known = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return _known;
            }
        }

        /// <summary>The active platform; setting null goes back to a fresh local one.</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (_active == null)
                    _active = new LocalSocialPlatform();
                return _active;
            }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            Active.LoadAchievementDescriptions(callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
