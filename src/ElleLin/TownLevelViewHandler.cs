/*
 * Drives the town header: the level number, the level icon, and a glory bar that fills toward the
 * next level. Zenject supplies the services through Construct before Start runs. Start subscribes
 * to level and glory changes on TownData and registers this view's icon actions and screen
 * positions for other components. Start also checks whether a level-up notification is due and
 * sets the first bar fill. A glory change tweens the bar, and after a level-up it first fills the
 * bar to the end, then resets it and tweens to the ratio for the new level. A level change queues
 * money, worker and diamond particle animations and a level-up effect, and OnDestroy undoes every
 * registration made in Start.
 */
using Teldator.Config;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class TownLevelViewHandler : MonoBehaviour
    {
        [SerializeField] private Image _gloryIcon = default;
        [SerializeField] private Image _townLevelIcon = default;
        [SerializeField] private TextMeshProUGUI _levelNumberText = default;
        [SerializeField] private RectTransform _gloryBarAnchor = default;
        [SerializeField] private Canvas _headerCanvas = default;
        [SerializeField] private Animator _townIconAnimator = default;
        [SerializeField] private Animator _goryIconAnimator = default;
        [SerializeField] private Animator _gloryBarAnimator = default;
        /// <summary>
        /// The unlock condition type that must be fulfilled before level-up notifications are
        /// queued.
        /// </summary>
        [SerializeField] private UnlockConditionType _unlockLevelUpNotificationConditionType = UnlockConditionType.LevelUpBoniCondition;
        [SerializeField] private UIParticleAnimationTemplate _levelUpMoneyAnimationTemplate = default;
        [SerializeField] private UIParticleAnimationTemplate _levelUpWorkerAnimationTemplate = default;
        [SerializeField] private UIParticleAnimationTemplate _levelUpDiamondsAnimationTemplate = default;
        /// <summary>
        /// Seconds for each bar fill tween.
        /// </summary>
        private float _gloryTweenDuration = 0.3f;

        private TownData _townData;
        private NotificationDataCreationService _notificationDataCreationService;
        private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;
        private ScreenPositionsRepository _positionsRepository;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private UIActionsRepository _actionsRepository;
        private Condition _condition;
        private LevelUpEffectViewModel.Factory _levelUpEffectFactory;
        private NotificationsDataRepository _notificationsDataRepository;
        private LevelUpBonusService _levelUpBonusService;
        private ConfigService configService;

        /// <summary>
        /// Glory needed for the level in _trackedLevel. It is the divisor for the bar's fill ratio.
        /// </summary>
        private double _gloryToNextLevel;
        /// <summary>
        /// The level that _gloryToNextLevel was loaded for. A current level above it means a
        /// level-up still has to play on the bar.
        /// </summary>
        private int _trackedLevel;

        /// <summary>
        /// The running bar tween, which is killed before a new one starts.
        /// </summary>
        private Tween _barFillTween;
        /// <summary>
        /// Write-only: every assignment, including each tween step, also moves the bar's anchor.
        /// </summary>
        private float ProgressBarFillAmount
        {
            set
            {
                _progressBarFillAmount = value;
                SetGloryBarAnchors(_progressBarFillAmount);
            }
        }
        /// <summary>
        /// Backing value that the tween getters read as their start point.
        /// </summary>
        private float _progressBarFillAmount;

        [Inject]
        private void Construct(TownData townData,
            TownTemplateRepository townTemplateHandler,
            NotificationDataCreationService notificationDataCreationService,
            UnlockConditionsTemplateRepository unlockConditionsTemplateRepository,
            ScreenPositionsRepository positionsRepository,
            UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository,
            UIParticleAnimationDataCreationService particleAnimationDataCreator,
            UIActionsRepository uIActionsRepository,
            LevelUpEffectViewModel.Factory levelUpEffectFactory,
            NotificationsDataRepository notificationsDataRepository,
            LevelUpBonusService levelUpBonusService,
            ConfigService configService)
        {
            _townData = townData;
            _notificationDataCreationService = notificationDataCreationService;
            _unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
            _positionsRepository = positionsRepository;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _actionsRepository = uIActionsRepository;
            _levelUpEffectFactory = levelUpEffectFactory;
            _notificationsDataRepository = notificationsDataRepository;
            _levelUpBonusService = levelUpBonusService;
            this.configService = configService;
        }

        private void Start()
        {
            // Must come before initObserver, which subscribes to the condition found here.
            initFields();
            initObserver();
            initUIActions();
            StartCoroutine(initUIPositions());
            checkLevelUpNotification();
            SetupLevelDisplay();
            // Loads the divisor before calculateBarFillAmount divides by it.
            updateGloryBarLevelData();
            calculateBarFillAmount();
        }

        private void initObserver()
        {
            _townData.addObserver(TownData.ObservableOptions.TownLevel, handleLevelChanged);
            _townData.addObserver(TownData.ObservableOptions.GloryAdded, handleGloryChanged);
            _townData.addObserver(TownData.ObservableOptions.GlorySpent, handleGloryChanged);
            // When the repository has no condition for the configured type, notifications are not
            // gated and nothing is subscribed.
            if (_condition != null)
            {
                _condition.OnConditionFulfilledChange += checkLevelUpNotification;
            }
        }

        private void initFields()
        {
            _condition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(_unlockLevelUpNotificationConditionType);
        }

        private void initUIActions()
        {
            _actionsRepository.AddAction(UIActionKey.TownLevelIconAnimation, StartLevelChangeEffect);
            _actionsRepository.AddAction(UIActionKey.TownGloryIconAnimation, StartGloryCollectedEffect);
        }

        private IEnumerator initUIPositions()
        {
            // Waits until the end of the first frame so the icons' positions are read after layout
            // has placed them.
            yield return new WaitForEndOfFrame();
            _positionsRepository.AddPosition(ScreenPositionKey.TownLevelIcon.ToString(), _townLevelIcon.transform.position, Vector3.zero);
            _positionsRepository.AddPosition(ScreenPositionKey.TownGloryIcon.ToString(), _gloryIcon.transform.position, Vector3.zero);
        }

        private void OnDestroy()
        {
            _townData.removeObserver(TownData.ObservableOptions.TownLevel, handleLevelChanged);
            _townData.removeObserver(TownData.ObservableOptions.GloryAdded, handleGloryChanged);
            _townData.removeObserver(TownData.ObservableOptions.GlorySpent, handleGloryChanged);
            if (_condition != null)
            {
                _condition.OnConditionFulfilledChange -= checkLevelUpNotification;
            }
            removeUIActions();
            removeUIPositions();
        }

        private void removeUIActions()
        {
            _actionsRepository.RemoveAction(UIActionKey.TownLevelIconAnimation);
            _actionsRepository.RemoveAction(UIActionKey.TownGloryIconAnimation);
        }

        private void removeUIPositions()
        {
            _positionsRepository.RemovePosition(ScreenPositionKey.TownLevelIcon.ToString());
            _positionsRepository.RemovePosition(ScreenPositionKey.TownGloryIcon.ToString());
        }

        private void checkLevelUpNotification()
        {
            // Pulls the bonus marker down if the level dropped below it. For example, a last bonus
            // at level 5 with the town now at level 0 resets the marker to 0.
            if (_townData.LevelUpBonusData.LevelOfLastBonus > _townData.Level)
            {
                _townData.LevelUpBonusData.LevelOfLastBonus = _townData.Level;
            }
            if (_condition != null && !_condition.ConditionFulfilled)
            {
                return;
            }
            // A bonus has already been handled for this level.
            if (_townData.LevelUpBonusData.LevelOfLastBonus == _townData.Level)
            {
                return;
            }

            // An existing notification for this town stops a duplicate from being queued.
            if (_levelUpBonusService.GetNotificationOfTown(_townData) != null)
            {
                return;
            }

            createLevelUpNotificationData();
        }

        private void handleLevelChanged()
        {
            SetupLevelDisplay();
            checkLevelUpNotification();
            // Level 0 only reloads the bar's level data and plays no reward effects.
            if(_townData.Level == 0)
            {
                updateGloryBarLevelData();
                return;
            }
            // Each reward amount comes from config for the new level. It flies to the icon action
            // that another component registered, and GetAction throws if that action is missing.
            createLevelUpMoneyAnimationEffect(_levelUpMoneyAnimationTemplate, configService.TownLayoutMoneyGained(_townData, _townData.Level));
            createLevelUpWorkerAnimationEffect(_levelUpWorkerAnimationTemplate, configService.TownLayoutWorkersGained(_townData, _townData.Level));
            createLevelUpDiamondAnimationEffect(_levelUpDiamondsAnimationTemplate, configService.TownLayoutDiamondsGained(_townData, _townData.Level));
            _levelUpEffectFactory.Create(); 
            StartLevelChangeEffect();
        }

        private void handleGloryChanged()
        {
            createGloryTween();
        }

        private void SetupLevelDisplay()
        {
            _levelNumberText.text = _townData.Level.ToString();
        }

        private void createLevelUpNotificationData()
        {
            _notificationsDataRepository.Data.AddDisplayRequestedNotification(_notificationDataCreationService.CreateLevelUpNotificationData(_townData));
        }

        public Canvas GetHeaderCanvas()
        {
            return _headerCanvas;
        }

        public Vector3 GetWorldPositionOfGloryIcon()
        {
            return _gloryIcon.transform.position;
        }

        public Vector3 GetWorldPositionOfLevelText()
        {
            return _levelNumberText.transform.position;
        }

        public void StartGloryCollectedEffect()
        {
            // Unity's overloaded == reports a destroyed component as null, so calls after
            // destruction return here.
            if (this == null || gameObject == null)
            {
                return;
            }
        }

        public void StartLevelChangeEffect()
        {
            // Needs a trigger named Blink in the town icon's animator controller.
            _townIconAnimator.SetTrigger("Blink");
        }

        private void createLevelUpMoneyAnimationEffect(UIParticleAnimationTemplate template, double moneyGained)
        {
            // The amount is narrowed from double to float for the animation data.
            UIParticleAnimationData data = _particleAnimationDataCreator.Create(template, (float)moneyGained, UIParticleType.WorldParticle, _actionsRepository.GetAction(UIActionKey.TownMoneyAmountIconAnimation));
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }

        private void createLevelUpWorkerAnimationEffect(UIParticleAnimationTemplate template, double workersGained)
        {
            UIParticleAnimationData data = _particleAnimationDataCreator.Create(template, (float)workersGained, UIParticleType.WorldParticle, _actionsRepository.GetAction(UIActionKey.TownWorkerAmountIconAnimation));
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }

        private void createLevelUpDiamondAnimationEffect(UIParticleAnimationTemplate template, double diamondsGained)
        {
            UIParticleAnimationData data = _particleAnimationDataCreator.Create(template, (float)diamondsGained, UIParticleType.WorldParticle, _actionsRepository.GetAction(UIActionKey.TownDiamondsAmountIconAnimation));
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }

        /// <summary>
        /// Sets only anchorMax.x, so 0.4 puts the bar's right edge at 40% of its parent, with a
        /// 1-unit size offset.
        /// </summary>
        public void SetGloryBarAnchors(float xMinAnchor)
        {
            _gloryBarAnchor.anchorMax = new Vector2(xMinAnchor, 1);
            _gloryBarAnchor.sizeDelta = new Vector2(1, 1);
        }

        private void createGloryTween()
        {
            if (_barFillTween != null)
            {
                // Kill(false) does not complete the old tween, so its level-up callback does not
                // fire.
                _barFillTween.Kill(false);
            }
            if (_trackedLevel < _townData.Level)
            {
                // Fills to 1 first. onTweenReachedLevelUp then resets the bar and tweens to the
                // new level's ratio.
                _barFillTween = DOTween.To(() => _progressBarFillAmount, value => ProgressBarFillAmount = value, 1f, _gloryTweenDuration).SetEase(Ease.InQuad).OnComplete(onTweenReachedLevelUp);
            }
            else
            {
                // With 150 glory and 400 needed, this tweens the bar to 0.375, and values above 1
                // are clamped.
                float currentValue = Mathf.Clamp01((float)(_townData.GetCurrency(SoftCurrency.Glory) / _gloryToNextLevel));
                _barFillTween = DOTween.To(() => _progressBarFillAmount, value => ProgressBarFillAmount = value, currentValue, _gloryTweenDuration).SetEase(Ease.InQuad);
            }
        }

        private void onTweenReachedLevelUp()
        {
            // Jumps _trackedLevel straight to the current level, so gaining two levels at once
            // still plays only one full fill.
            updateGloryBarLevelData();
            ProgressBarFillAmount = 0f;
            // The tracked level now equals the current level, so this call takes the ratio branch.
            createGloryTween();
        }

        private void updateGloryBarLevelData()
        {
            _trackedLevel = _townData.Level;
            _gloryToNextLevel = configService.TownLayoutGloryToLevel(_townData, _townData.Level);
        }

        private void calculateBarFillAmount()
        {
            if (_townData == null)
            {
                ProgressBarFillAmount = 0;
                return;
            }
            // Unlike createGloryTween, this ratio is not clamped, so 500 glory against 400 needed
            // gives 1.25.
            float currentValue = (float)(_townData.GetCurrency(SoftCurrency.Glory) / _gloryToNextLevel);
            if (_barFillTween != null)
            {
                _barFillTween.fullPosition = currentValue;
            }
            ProgressBarFillAmount = currentValue;
        }
    }
}
