/*
 * Debug component: on Start it logs every loaded achievement, and inspector checkboxes act as
 * one-shot triggers that report or increment the configured id by amount and then log again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ElleLin
{
    public class AchievementTest : MonoBehaviour
    {
        [SerializeField]
        private Achievements achievements;
        [SerializeField]
        private string id;
        [SerializeField]
        private int amount;
        [SerializeField]
        private bool shouldReport;
        [SerializeField]
        private bool shouldIncrease;

        private void Start()
        {
            debugAchievements();
        }

        private void debugAchievements()
        {
            achievements.Load((achievements) =>
            {
                foreach (var achievement in achievements)
                {
                    Debug.Log(achievement.ToString());
                }
            });
        }

        private void Update()
        {
            if (shouldReport)
            {
                // Clearing the flag first makes each tick of the checkbox run exactly once.
                shouldReport = false;

                // Report sets an absolute value, so amount must exceed the stored progress to
                // change anything.
                achievements.Report(id, amount, (r) =>
                {
                    Debug.Log($"{id} completed : {r}");
                });

                // Logs right after the report, so it shows the state Load returns at that moment.
                debugAchievements();
            }

            if (shouldIncrease)
            {
                shouldIncrease = false;

                achievements.Increment(id, amount, (r) =>
                {
                    Debug.Log($"{id} completed : {r}");
                });

                debugAchievements();
            }
        }
    }
}
