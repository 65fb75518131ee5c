using System;
using UnityEngine.SocialPlatforms;

namespace ElleLin
{
    /// <summary>
    /// Reports, loads and counts achievements by id; the results come back through the callbacks.
    /// </summary>
    public interface IAchievementService
    {
        bool HasClaimableAchievements { get; }

        int AmountCompleted { get; }

        int AmountAll { get; }

        void SignIn(Action<bool> result);

        void SignOut();

        void Reveal(string id, Action<bool> result);

        void Unlock(string id, Action<bool> result);

        void Increment(string id, double amount, Action<bool> result);

        void Report(string id, double current, Action<bool> result);

        void Load(Action<IAchievement[]> achievements);

        IAchievement LoadNext(string id);

        IAchievement LoadLast(string id);

        double ProgressOf(string id);
    }
}
