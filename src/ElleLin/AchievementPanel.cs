/*
 * UI row that shows one Achievement: its localized title and condition, reward, icon, level stars,
 * a progress bar and a claim button. Set binds the row to an achievement and subscribes to its
 * OnProgressUpdate, so update redraws the row when progress changes; OnDestroy and the next Set
 * remove that subscription. Pressing claim marks the achievement claimed, spawns reward particles,
 * redraws the row and raises OnClaim for the owner.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElleLin;

namespace ElleLin
{
    public class AchievementPanel : MonoBehaviour, IIndexedElement
    {
        public int Index { get ; set; }
        public event Action<Achievement> OnClaim;

        private Localizer localizer;

        CurrencyFormattingService _currencyFormatter;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI conditionText;
        [SerializeField]
        private TextMeshProUGUI rewardText;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Image doneImage;
        [SerializeField]
        private TextProgressBar progressBar;
        [SerializeField]
        private Button claimButton;
        [SerializeField]
        private Sprite emptySprite;
        [SerializeField]
        private Sprite fullSprite;
        [SerializeField]
        private Image[] starImages;
        [SerializeField]
        private UIParticleSpawner _particleSpawner;


        [SerializeField]
        private string rewardLocalizationKey = "achievements.reward";
        [SerializeField]
        private string progressLocalizationKey = "achievements.progress";
        [SerializeField]
        private string labelLocalizationKey = "achievements.level";

        Achievement _currentAchievement;


        [Zenject.Inject]
        void Construct(CurrencyFormattingService currencyFormatter)
        {
            _currencyFormatter = currencyFormatter;
        }

        void Awake()
        {
            localizer = FindObjectOfType<Localizer>();
        }

        void OnDestroy()
        {
            if(_currentAchievement != null)
                _currentAchievement.OnProgressUpdate -= update;
        }

        /// <summary>
        /// Redraws every element from the achievement's current state, reading the Localizer found
        /// in Awake and the injected currency formatter.
        /// </summary>
        void update(Achievement achievement)
        {
            nameText.text = localizer.Localize(achievement.title);
            conditionText.text = string.Format(localizer.Localize(achievement.unachievedDescription), _currencyFormatter.FormatCurrency(achievement.Max, 3).FormattedNumberString);
            rewardText.text = string.Format(localizer.Localize(rewardLocalizationKey), achievement.Reward);

            iconImage.sprite = Sprite.Create(achievement.image, new Rect(0, 0, achievement.image.width, achievement.image.height), Vector2.one / 2);

            {
                // Stars count the levels already passed, plus the current one once completed; e.g.
                // level 2 completed gives 2 full stars, level 2 in progress gives 1.
                var count = achievement.Level - 1 + (achievement.completed ? 1 : 0);
                for (int i = 0; i < starImages.Length; i++)
                {
                    starImages[i].sprite = i < count ? fullSprite : emptySprite;
                }
            }

            // The progress bar shows while the achievement is in progress, the claim button when
            // it is completed but unclaimed, and the done image once it is claimed; the reward
            // text stays visible until it is claimed.
            rewardText.gameObject.SetActive(!achievement.Claimed);
            doneImage.gameObject.SetActive(achievement.completed && achievement.Claimed);
            claimButton.gameObject.SetActive(achievement.completed && !achievement.Claimed);
            progressBar.gameObject.SetActive(!achievement.completed && !achievement.Claimed);

            var levelLabel = localizer.Localize(labelLocalizationKey);
            var progressLabel = localizer.Localize(progressLocalizationKey);

            progressBar.Progress = (float)achievement.percentCompleted;
            progressBar.LabelText = string.Format(levelLabel, achievement.Level.ToString());

            progressBar.ProgressText = string.Format(progressLabel, _currencyFormatter.FormatCurrency(achievement.Current, 3).FormattedNumberString, _currencyFormatter.FormatCurrency(achievement.Max, 3).FormattedNumberString);

            if (achievement.completed && !achievement.Claimed)
            {
                // update runs on every progress change, so old listeners are cleared before adding
                // one; otherwise a single press would run the claim several times.
                claimButton.onClick.RemoveAllListeners();
                claimButton.onClick.AddListener(() =>
                {
                    achievement.Claim();
                    _particleSpawner.SpawnParticles((float)achievement.Reward, null);
                    // Redrawing after Claim switches the row from the claim button to the done
                    // image before listeners are told.
                    update(achievement);
                    OnClaim?.Invoke(achievement);
                });
            }
        }

        public void Set(Achievement achievement)
        {
            // Unsubscribing the previous achievement first keeps a reused row from being redrawn
            // by an achievement it no longer shows.
            if (_currentAchievement != null)
                _currentAchievement.OnProgressUpdate -= update;

            achievement.OnProgressUpdate += update;
            _currentAchievement = achievement;

            update(_currentAchievement);
        }
    }
}
