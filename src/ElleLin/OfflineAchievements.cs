/*
 * Keeps achievement progress locally. At injection it builds one Achievement per template, pairing
 * the saved progress record in the repository with the configured maximum and reward for that
 * template's key. Achievements that share an id form a chain of levels in template order. Progress
 * calls reach every uncompleted level of an id, while the load queries pick one level per id.
 * Sign-in, reveal and unlock do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin
{
    public class OfflineAchievements : MonoBehaviour, IAchievementService
    {
        #region Service
        public bool HasClaimableAchievements => achievements.Where(a => a.completed && !a.Claimed).Count() > 0;

        private List<Achievement> achievements = new List<Achievement>();

        [SerializeField]
        private AchievementTemplate[] achievementTemplates;
        #endregion

        #region MonoBehaviour
        [Inject]
        private void Construct(KingdomDataRepository repository, Teldator.Config.ConfigService configService)
        {
            // A template without a saved record gets a fresh AchievementData stored under its key,
            // so the repository holds an entry for every template once construction ends.
            foreach (AchievementTemplate achievementTemplate in achievementTemplates)
            {
                string key = generateAchievementsKey(achievementTemplate);

                AchievementsData achievementsData = repository.Data.UserData.Achievements;
                AchievementData achievementData;

                if (!achievementsData.Achievements.TryGetValue(key, out achievementData))
                {
                    achievementData = new AchievementData();
                    achievementsData.Achievements[key] = achievementData;
                }

                // Max and Reward are looked up by the same key, so the config needs an entry for
                // every template's key.
                achievements.Add(new Achievement(achievementData,
                                                 configService.Config.Achievements[key].Max,
                                                 configService.Config.Achievements[key].Reward,
                                                 achievementTemplate));
            }
        }
        #endregion

        #region Logic
        private string generateAchievementsKey(AchievementTemplate achievementTemplate)
        {
            // Example: a template with ID "wins" and Level 2 yields the key "wins_2".
            return string.Format("{0}_{1}", achievementTemplate.ID, achievementTemplate.Level);
        }

        /// <summary>
        /// Returns the first unclaimed achievement with this id in template order, or null if every
        /// level is claimed or the id is unknown.
        /// </summary>
        private Achievement next(string id)
        {
            return achievements.Where(a => a.id == id && !a.Claimed)
                               .GroupBy(a => a.id)
                               .Select(group => group.First())
                               .FirstOrDefault();
        }

        private Achievement last(string id)
        {
            // The condition reduces to "not claimed", so this picks the lowest-level unclaimed
            // achievement.
            Achievement result = achievements.Where(a => a.id == id
                                                         && ((!a.Claimed && !a.completed) || (!a.Claimed && a.completed)))
                                             .OrderBy(b => b.Level)
                                             .FirstOrDefault();
            // When every level is claimed, the highest level is returned instead; First throws
            // InvalidOperationException if no achievement has this id.
            if (result == null)
            {
                result = achievements.Where(a => a.id == id)
                                     .OrderByDescending(b => b.Level)
                                     .First();
            }

            return result;
        }

        /// <summary>
        /// Returns one achievement per id, the first in template order, whether or not it is
        /// claimed; GroupBy keeps ids in order of first appearance.
        /// </summary>
        private IEnumerable<Achievement> next() => achievements.GroupBy(a => a.id)
                                                               .Select(group => group.First());

        private IEnumerable<Achievement> uncompleted(string id) => achievements.Where(a => a.id == id && !a.completed);
        #endregion

        #region IService
        /// <summary>
        /// Sends the value to each uncompleted level of the id, so the levels of a chain advance
        /// together; the result callback is handed to each of them.
        /// </summary>
        public void Report(string id, double current, Action<bool> result)
        {
            foreach (Achievement achievement in uncompleted(id))
            {
                achievement.ReportProgress(current, result);
            }
        }

        public void Increment(string id, double amount, Action<bool> result)
        {
            foreach (Achievement achievement in uncompleted(id))
            {
                achievement.Increment(amount, result);
            }
        }

        public IAchievement LoadNext(string id)
        {
            return next(id);
        }

        public IAchievement LoadLast(string id)
        {
            return last(id);
        }

        public void Load(Action<IAchievement[]> achievements)
        {
            if (achievements != null)
            {
                achievements.Invoke(next().ToArray());
            }
        }

        public void Reveal(string id, Action<bool> result) { }

        public void SignIn(Action<bool> result) { }

        public void SignOut() { }

        public void Unlock(string id, Action<bool> result) { }
        #endregion

        /// <summary>
        /// Returns the Current of the first achievement with this id, or -1 when there is none.
        /// </summary>
        public double ProgressOf(string id)
        {
            foreach (Achievement achievement in achievements.Where(a => a.id == id))
            {
                return achievement.Current;
            }

            return -1;
        }

        public int AmountCompleted => achievements.Count(a => a.completed);

        public int AmountAll => achievements.Count;
    }
}
