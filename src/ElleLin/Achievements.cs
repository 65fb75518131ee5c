/*
 * Facade MonoBehaviour that routes every IAchievementService call to the serialized offline
 * service, the only one currentService returns. On Start it signs in and loads achievements into
 * LoadedAchievements; a successful sign-in triggers a second load that only checks the result and
 * raises OnError with a code on failure. Report and Increment raise OnProgressChange, and
 * InvokeOnClaim re-raises claims as OnClaim, which the notification badge and GrantReward listen
 * to.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Linq;

//Integration of the different achievement services as on-/offline platforms

namespace ElleLin
{
    public class Achievements : MonoBehaviour, IAchievementService
    {
        public event Action<int> OnError;
        public event Action<Achievement> OnClaim;
        public event Action OnProgressChange;
        public event Action<List<IAchievement>> OnAchievementsLoaded;

        public static string ACHIEVEMENT_BUILD_BUILDINGS = "buildBuildings";
        public static string ACHIEVEMENT_TAPS_ON_TAP_BUTTON = "tapsOnTapButton";
        public static string ACHIEVEMENT_BUILD_TOWNS = "buildTowns";
        public static string ACHIEVEMENT_LEVEL_OF_TOWN = "levelOfTown";
        public static string ACHIEVEMENT_PRODUCER_OUTPUT_LEVEL = "producerOutputLevel";
        public static string ACHIEVEMENT_ACTION_EVENTS = "actionEventsPlayed";
        public static string ACHIEVEMENT_WORKERS_SPENT = "workersSet";
        public static string ACHIEVEMENT_EARNED_MONEY = "earnMoney";
        public static string ACHIEVEMENT_KINGDOM_LEVEL = "kingdomLevel";
        public static string ACHIEVEMENT_GRAS_BOSS_LEVEL = "grasBossLevel";
        public static string ACHIEVEMENT_TROPICS_BOSS_LEVEL = "tropicsBossLevel";

        /// <summary>
        /// Codes passed to OnError: 1001 when sign-in fails, 1002 when a load returns null or no
        /// achievements.
        /// </summary>
        public static readonly int ERROR_AUTHENTICATION = 1001;
        public static readonly int ERROR_NO_ACHIEVEMENTS = 1002;


        [SerializeField]
        private OfflineAchievements offlineAchievements;

        /// <summary>
        /// Stays null until the first Load callback from Start, so LoadedAchievements can be null
        /// early on.
        /// </summary>
        private List<IAchievement> _achievements;

        private IAchievementService currentService => offlineAchievements;

        public List<IAchievement> LoadedAchievements =>  _achievements;
        public bool HasClaimableAchievements => currentService.HasClaimableAchievements;

        void Start()
        {
            // Sign-in and loading run back to back; LoadAchievements does not wait for
            // authentication to finish.
            SignIn(onAuthentication);

            LoadAchievements();
        }

        public void LoadAchievements()
        {
            currentService.Load((achievements) =>
            {
                // Copies the array into a list, which is then handed to OnAchievementsLoaded
                // subscribers.
                _achievements = achievements.ToList();

                OnAchievementsLoaded?.Invoke(_achievements);
            });
        }

        private void onAuthentication(bool result)
        {
            if (!result)
            {
                Debug.Log("Error Authenticating");
                OnError?.Invoke(ERROR_AUTHENTICATION);
                return;
            }

            // This load only validates that achievements exist; the list exposed to callers comes
            // from LoadAchievements.
            Load(onAchievements);
        }

        private void onAchievements(IAchievement[] achievements)
        {
            if (achievements == null || achievements.Length == 0)
            {
                Debug.Log("Error Achievements");
                OnError?.Invoke(ERROR_NO_ACHIEVEMENTS);
                return;
            }

            Debug.Log("Achievements " + achievements.Length);
        }

        public void SignIn(Action<bool> result)
        {
            currentService.SignIn(result);
        }

        public void SignOut()
        {
            currentService.SignOut();
        }

        public void Reveal(string id, Action<bool> result)
        {
            currentService.Reveal(id, result);
        }

        public void Unlock(string id, Action<bool> result)
        {
            currentService.Unlock(id, result);
        }

        public void Increment(string id, double amount, Action<bool> result)
        {
            currentService.Increment(id, amount, result);

            // Fires once the call is handed to the service, whatever result the callback later
            // reports, so listeners re-read state such as HasClaimableAchievements.
            OnProgressChange?.Invoke();
        }

        public void Load(Action<IAchievement[]> achievements)
        {
            currentService.Load(achievements);
        }

        public void Report(string id, double current, Action<bool> result)
        {
            currentService.Report(id, current, result);

            OnProgressChange?.Invoke();
        }

        public IAchievement LoadNext(string id)
        {
            return currentService.LoadNext(id);
        }

        public IAchievement LoadLast(string id)
        {
            return currentService.LoadLast(id);
        }

        /// <summary>
        /// Achievement.Claim raises nothing itself, so OnClaim only fires when code calls this
        /// after a claim.
        /// </summary>
        public void InvokeOnClaim(Achievement achievement)
        {
            OnClaim?.Invoke(achievement);
        }

        public double ProgressOf(string id)
        {
            return currentService.ProgressOf(id);
        }

        public int AmountCompleted => currentService.AmountCompleted;
        public int AmountAll => currentService.AmountAll;
    }
}
