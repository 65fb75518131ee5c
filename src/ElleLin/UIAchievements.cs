/*
 * Builds the achievement list screen with one panel per loaded achievement. The panels are built
 * in Awake when achievements are already loaded, or otherwise when the load event fires. Each
 * panel first shows the last entry of its achievement's chain. Claiming through a panel loads the
 * next entry into that same panel and forwards the claim to the shared achievements object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin
{
    public class UIAchievements : MonoBehaviour
    {
        private Achievements _achievements;
        private PrefabFactory _prefabFactory;

        [SerializeField]
        private AchievementPanel achievementElementPrefab;

        [SerializeField]
        private Transform content;

        [Inject]
        public void Construct(Achievements achievements, PrefabFactory prefabFactory)
        {
            _achievements = achievements;
            _prefabFactory = prefabFactory;
        }
        
        #region Unity

        private void Awake()
        {
            if (_achievements.LoadedAchievements != null && _achievements.LoadedAchievements.Count > 0)
            {
				showAchievements(_achievements.LoadedAchievements);
			}
            else
            {
                _achievements.OnAchievementsLoaded += showAchievements;
            }
        }

        private void OnDestroy()
        {
            _achievements.OnAchievementsLoaded -= showAchievements;
        }

        #endregion

        #region Callbacks

        private void showAchievements(List<IAchievement> achievements)
        { 
			int index = 0;
            // The explicit Achievement type in the foreach casts each IAchievement, so any other
            // implementation would throw.
            foreach (Achievement achi in achievements)
			{
                createElement(achi, index);
                index++;
			}
        }

        #endregion

        #region Class Methods

        private void createElement(Achievement achievement, int index)
        {
            var element = _prefabFactory.Create(achievementElementPrefab);
            element.transform.SetParent(content);
            // Scale is reset to one after reparenting so the panel keeps its prefab size under the
            // content transform.
            element.transform.localScale = new Vector3(1f, 1f, 1f);
            element.Index = index;

            element.OnClaim += (ach) =>
            {
                // LoadNext is given the id captured when the element was created, not the id of
                // the achievement currently shown; a null result leaves the panel unchanged.
                Achievement newAch = (Achievement)_achievements.LoadNext(achievement.id);
                if (newAch != null)
                {
                    element.Set(newAch);
                }
                _achievements.InvokeOnClaim(ach);
            };

            element.Set((Achievement)_achievements.LoadLast(achievement.id));
        }

        #endregion
    }
}
