/*
 * Runs the details panel for a producer that has been built. It shows output and worker levels,
 * efficiency, money and glory per tick and upgrade costs, and turns button clicks into upgrade or
 * tap requests. Start wires the buttons, town worker events and show/hide listeners once. When a
 * different producer is selected, the base class calls addDataObserver and then
 * initProducerDataDependencies, and ProducerData observers keep the texts current from then on. On
 * each finished tick, while the panel is displayed, it plays a random sound and queues money and
 * glory particle animations. The screen positions of the two per-tick icons go into a shared
 * repository after every show or hide animation and are removed on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Adds the built-state views to the shared producer panel. Only the ProducerData, cost colours
    /// and lifecycle hooks come from the base class.
    /// </summary>
    public class BuiltProducerDetailsViewHandler : ProducerDetailsViewHandler
    {
        /// <summary>
        /// Assigned only in Construct and never replaced afterwards.
        /// </summary>
        private ProducerTapHandler _tapHandler;
        private ColorSelection _colorSelection;
        private ScreenPositionsRepository _positionsRepository;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;

        private ShopNotificationService _shopNotificationService;
        private SoundService _soundService;

        [SerializeField] private AnimatedButton _tapButton;

        [SerializeField] protected AnimatedButton _upgradeOutputLevelButton;
        [SerializeField] protected AnimatedButton _upgradeWorkerLevelButton;

        [SerializeField] private TextMeshProUGUI _outputLevelText;
        [SerializeField] private TextMeshProUGUI _workerLevelText;

        [SerializeField] private TextMeshProUGUI _effiencyText;

        [SerializeField] protected TextMeshProUGUI _workerUpgradeCostText;

        [SerializeField] protected TextMeshProUGUI _moneyPerTickText;
        [SerializeField] protected TextMeshProUGUI _gloryPerTickText;

        [SerializeField] protected List<UIEffect> _actionEventTappingEffects = new List<UIEffect>();

        [SerializeField] protected Animator _outputLevelDisplayAnimator;
        [SerializeField] protected Animator _workerLevelDisplayAnimator;
        [SerializeField] protected Animator _moneyOutputDisplayAnimator;
        [SerializeField] protected Animator _gloryOutputDisplayAnimator;
        [SerializeField] protected Animator _canvasAnimator;

        /// <summary>
        /// Digit count passed to FormatCurrency for the output upgrade cost. The inspector limits
        /// it to 3 through 10, and the two per-tick fields below work the same way.
        /// </summary>
        [SerializeField] [Range(3, 10)] private int _displayDigitsMoneyCost = 3;

        [SerializeField] [Range(3, 10)] private int _displayDigitsMoneyPerTick = 3;
        [SerializeField] [Range(3, 10)] private int _displayDigitsGloryPerTick = 3;

        [SerializeField] private Image _moneyPerTickIcon;
        [SerializeField] private Image _gloryPerTickIcon;

        [SerializeField] private UIParticleAnimationTemplate _produceMoneyAnimationTemplate;
        [SerializeField] private UIParticleAnimationTemplate _produceGloryAnimationTemplate;

        [SerializeField] private AudioClip[] _audioClips;

        private string _tickEffectAnimatorParameter = "Tick";

        private ProducerViewModel _selectedBuildingViewModel;

        /// <summary>
        /// Scales Random.value by the clip count and truncates it. For example, 0.6 with 3 clips
        /// gives 1.8, which is index 1. The only caller checks for an empty array first.
        /// </summary>
        private AudioClip randomAudioClip
        {
            get { return _audioClips[(int) (UnityEngine.Random.value * _audioClips.Length)]; }
        }

        /// <summary>
        /// Receives the services this panel needs beyond those the base class Construct injects.
        /// </summary>
        [Inject]
        public void Construct(ProducerTapHandler tapHandler, ColorSelection colorSelection,
            ScreenPositionsRepository positionsRepository,
            UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository,
            UIParticleAnimationDataCreationService particleAnimationDataCreator,
            ShopNotificationService shopNotificationService, SoundService soundService)
        {
            _tapHandler = tapHandler;
            _colorSelection = colorSelection;
            _positionsRepository = positionsRepository;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _shopNotificationService = shopNotificationService;
            _soundService = soundService;
        }

        /// <summary>
        /// Base setup runs first, then the icon positions are published for the first time and the
        /// lifetime listeners are attached.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            updateUIPositions();
            initObserver();
        }

        /// <summary>
        /// These subscriptions last as long as the object, unlike the per-producer ones in
        /// addDataObserver. removeObserver detaches the town-data and UI-element ones on destroy.
        /// </summary>
        private void initObserver()
        {
            _upgradeOutputLevelButton.OnClick += handleUpgradOutputLevelButtonClick;
            _upgradeWorkerLevelButton.OnClick += handleUpgradeWorkerLevelButtonClick;
            _tapButton.OnClick += handleTapButtonClick;

            // Adding or spending workers in the town can change whether the worker upgrade is
            // affordable, so both events recheck the cost colour.
            _townData.addObserver(TownData.ObservableOptions.WorkerAdded, checkWorkerLevelUpgradeCost);
            _townData.addObserver(TownData.ObservableOptions.WorkerSpent, checkWorkerLevelUpgradeCost);

            _uIElement.OnInAnimationsFinish.AddListener(onShowAnimationComplete);
            _uIElement.OnOutAnimationsFinish.AddListener(onHideAnimationComplete);
        }

        /// <summary>
        /// Adds the built-panel observers on top of the base ones and is skipped when no producer
        /// is loaded. Every registration here has a matching removal in removeDataObserver, so
        /// switching producers leaves no callbacks on the old data.
        /// </summary>
        protected override void addDataObserver()
        {
            if (ProducerData == null)
            {
                return;
            }

            base.addDataObserver();

            ProducerData.addObserver(ProducerData.ObservableOptions.OutputLevel, handleOutputLevelUp);
            ProducerData.addObserver(ProducerData.ObservableOptions.WorkerLevel, handleWorkerLevelUp);
            ProducerData.addObserver(ProducerData.ObservableOptions.TotalProductionEfficiency,
                onTotalEfficiencyChange);
            ProducerData.addObserver(ProducerData.ObservableOptions.TotalMoneyPerTick,
                onTotalMoneyPerTickChange);
            ProducerData.addObserver(ProducerData.ObservableOptions.TotalGloryPerTick,
                onTotalGloryPerTickChange);
        }

        /// <summary>
        /// Fills every producer-dependent text once, right after a producer is loaded, so the panel
        /// shows current values without waiting for an observer. It also subscribes to tick
        /// completion, which removeDataObserver undoes.
        /// </summary>
        protected override void initProducerDataDependencies()
        {
            updateOutputLevelDependantView();
            updateWorkerLevelDependantView();
            onTotalEfficiencyChange();
            onTotalGloryPerTickChange();
            onTotalMoneyPerTickChange();
            ProducerData.OnTickFinished += onProducerTickFinished;
        }

        /// <summary>
        /// Base OnDestroy calls the virtual removeDataObserver, so this class's producer observers
        /// are detached there too.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            removeUIPositions();
            removeObserver();
        }

        /// <summary>
        /// Uses the same enum-name keys as doUpdateUIPositions.
        /// </summary>
        private void removeUIPositions()
        {
            _positionsRepository.RemovePosition(ScreenPositionKey.ProducerDetailsMoneyPerTickIcon.ToString());
            _positionsRepository.RemovePosition(ScreenPositionKey.ProducerDetailsGloryPerTickIcon.ToString());
        }

        private void removeObserver()
        {
            _townData.removeObserver(TownData.ObservableOptions.WorkerAdded, checkWorkerLevelUpgradeCost);
            _townData.removeObserver(TownData.ObservableOptions.WorkerSpent, checkWorkerLevelUpgradeCost);
            _uIElement.OnInAnimationsFinish.RemoveListener(onShowAnimationComplete);
            _uIElement.OnOutAnimationsFinish.RemoveListener(onHideAnimationComplete);
        }

        protected override void removeDataObserver()
        {
            if (ProducerData == null)
            {
                return;
            }

            base.removeDataObserver();

            ProducerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, handleOutputLevelUp);
            ProducerData.removeObserver(ProducerData.ObservableOptions.WorkerLevel, handleWorkerLevelUp);
            ProducerData.removeObserver(ProducerData.ObservableOptions.TotalProductionEfficiency,
                onTotalEfficiencyChange);
            ProducerData.removeObserver(ProducerData.ObservableOptions.TotalMoneyPerTick,
                onTotalMoneyPerTickChange);
            ProducerData.removeObserver(ProducerData.ObservableOptions.TotalGloryPerTick,
                onTotalGloryPerTickChange);
            ProducerData.OnTickFinished -= onProducerTickFinished;
        }

        /// <summary>
        /// Level 0 belongs to the building-space panel, so this one deactivates. Level 1 means the
        /// producer has just been built, so the panel activates instead of blinking. Any higher
        /// level, such as going from 2 to 3, blinks the level and output displays.
        /// </summary>
        protected void handleOutputLevelUp()
        {
            if (ProducerData.OutputLevel == 0)
            {
                deactivatePanel();
                return;
            }

            updateOutputLevelDependantView();

            if (ProducerData.OutputLevel == 1)
            {
                activatePanel();
            }
            else
            {
                StartOutputLevelUpEffect();
            }
        }

        /// <summary>
        /// The worker texts and cost colour are refreshed before the blink.
        /// </summary>
        protected void handleWorkerLevelUp()
        {
            updateWorkerLevelDependantView();

            StartWorkerLevelUpEffect();
        }

        private void onTotalEfficiencyChange()
        {
            // TotalProductionEfficiency is treated as a fraction. For example, 0.857 becomes 85.7,
            // is rounded and shows as "86%". The colour is chosen from the raw fraction.
            _effiencyText.text = $"{Mathf.RoundToInt(ProducerData.TotalProductionEfficiency * 100)}%";
            _effiencyText.color = _colorSelection.GetColor(ProducerData.TotalProductionEfficiency);
        }

        private void onTotalMoneyPerTickChange()
        {
            // Limits the shown number to _displayDigitsMoneyPerTick digits through the shared
            // currency formatter.
            var formattingResult = _currencyFormattingService.FormatCurrency(ProducerData.TotalMoneyPerTick,
                _displayDigitsMoneyPerTick);

            _moneyPerTickText.text = formattingResult.FormattedNumberString;
        }

        private void onTotalGloryPerTickChange()
        {
            var formattingResult = _currencyFormattingService.FormatCurrency(ProducerData.TotalGloryPerTick,
                _displayDigitsGloryPerTick);

            _gloryPerTickText.text = formattingResult.FormattedNumberString;
        }

        private void handleTapButtonClick()
        {
            // Only forwards the tap. ProducerTapHandler stores the resulting TapFactor change and
            // applies it in its own Update.
            _tapHandler.HandleProducerTapped(ProducerData);
        }

        /// <summary>
        /// A false result from the upgrade service is reported to the player as not enough money.
        /// The button is passed along to the notification service.
        /// </summary>
        private void handleUpgradOutputLevelButtonClick()
        {
            if (ProducerData == null)
            {
                return;
            }

            var success = _upgradeService.UpgradeOutputLevelOfProducer(ProducerData);

            if (success == false)
            {
                handleNotEnoughMoneyForUpgrade();
            }
        }

        private void handleUpgradeWorkerLevelButtonClick()
        {
            if (ProducerData == null)
            {
                return;
            }

            // A false result is reported as not enough workers.
            if (_upgradeService.UpgradeWorkerLevelOfProducer(ProducerData) == false)
            {
                handleNotEnoughWorkersForWorkerUpgrade();
            }
        }

        private void handleNotEnoughMoneyForUpgrade()
        {
            _shopNotificationService.HandleNotEnoughMoneyForOutputUpgrade(ProducerData, _upgradeOutputLevelButton);
        }

        private void handleNotEnoughWorkersForWorkerUpgrade()
        {
            _shopNotificationService.HandleNotEnoughWorkersForWorkerUpgrade(ProducerData, _upgradeWorkerLevelButton);
        }

        /// <summary>
        /// Runs on every tick of the loaded producer but gives feedback only while the panel is
        /// shown. The sound is skipped when no clips are assigned, which keeps randomAudioClip from
        /// indexing an empty array.
        /// </summary>
        private void onProducerTickFinished()
        {
            if (_isDisplayed == false || ProducerData == null)
            {
                return;
            }

            if (_audioClips.Length > 0)
            {
                _soundService.PlayInstancedSound(randomAudioClip);
            }

            createProduceMoneyAnimation();
            createProduceGloryAnimation();
        }

        /// <summary>
        /// Both hide and show re-publish the icon positions, because the icons sit at different
        /// screen positions once an animation has finished.
        /// </summary>
        private void onHideAnimationComplete()
        {
            updateUIPositions();
        }

        private void onShowAnimationComplete()
        {
            updateUIPositions();
        }

        /// <summary>
        /// Base activation reloads the data if the selection changed. A producer at output level 0
        /// or below is then rejected, which is the reverse of the check in
        /// ProducerBuildingSpaceDetailsViewHandler.
        /// </summary>
        protected override void activatePanel()
        {
            base.activatePanel();

            if (_isDisplayed && _currentProducerViewModel.ProducerData.OutputLevel <= 0)
            {
                deactivatePanel();
            }
        }

        /// <summary>
        /// Accepts any selected producer, built or not. activatePanel then filters by output level.
        /// </summary>
        protected override bool isTargetObjectSelected()
        {
            var selectedObject = getSelectedObjectViewModel<ProducerViewModel>();

            if (selectedObject != null)
            {
                return true;
            }

            return false;
        }

        private void updateUIPositions()
        {
            StartCoroutine(doUpdateUIPositions());
        }

        /// <summary>
        /// Waiting for the end of the frame lets layout and animations place the icons before their
        /// world positions are recorded for the particle animations.
        /// </summary>
        private IEnumerator doUpdateUIPositions()
        {
            yield return new WaitForEndOfFrame();

            _positionsRepository.AddPosition(ScreenPositionKey.ProducerDetailsMoneyPerTickIcon.ToString(),
                _moneyPerTickIcon.transform.position,
                Vector3.zero);

            _positionsRepository.AddPosition(ScreenPositionKey.ProducerDetailsGloryPerTickIcon.ToString(),
                _gloryPerTickIcon.transform.position,
                Vector3.zero);
        }

        /// <summary>
        /// Shows the current output level and the cost of the next output upgrade in the cost text
        /// shared with the base class.
        /// </summary>
        private void updateOutputLevelDependantView()
        {
            if (ProducerData == null)
            {
                return;
            }

            _outputLevelText.text = ProducerData.OutputLevel.ToString();

            var formattingResult = _currencyFormattingService.FormatCurrency(
                ProducerData.CurrentProducerCosts,
                _displayDigitsMoneyCost);

            _moneyUpgradeCostText.text = formattingResult.FormattedNumberString;
        }

        /// <summary>
        /// Requires ProducerData to be set. The level text shows WorkersSpent, and the cost is
        /// looked up in the config for the current WorkerLevel and prefixed with "+ ".
        /// </summary>
        private void updateWorkerLevelDependantView()
        {
            _workerLevelText.text = ProducerData.WorkersSpent.ToString();

            _workerUpgradeCostText.text =
                "+ " + configService.ProducerWorkerCost(ProducerData, ProducerData.WorkerLevel);

            checkWorkerLevelUpgradeCost();
        }

        /// <summary>
        /// Town worker events arrive even when no producer is loaded, so the check needs both the
        /// data and the template to be present.
        /// </summary>
        protected void checkWorkerLevelUpgradeCost()
        {
            if (ProducerData != null && _template != null)
            {
                checkWorkerLevelUpgradeCosts(ProducerData.WorkerLevel);
            }
        }

        /// <summary>
        /// A cost equal to the town's worker count counts as enough. For example, a cost of 5 with
        /// 5 workers gives _enoughColor.
        /// </summary>
        protected void checkWorkerLevelUpgradeCosts(int level)
        {
            var costs = configService.ProducerWorkerCost(ProducerData, level);
            var isEnoughWorker = costs <= _townData.GetCurrency(SoftCurrency.Worker);
            _workerUpgradeCostText.color = isEnoughWorker ? _enoughColor : _notEnoughColor;
        }

        /// <summary>
        /// The money and glory output displays blink together with the output level display.
        /// </summary>
        public void StartOutputLevelUpEffect()
        {
            _outputLevelDisplayAnimator.SetTrigger("Blink");
            _moneyOutputDisplayAnimator.SetTrigger("Blink");
            _gloryOutputDisplayAnimator.SetTrigger("Blink");
        }

        public void StartWorkerLevelUpEffect()
        {
            _workerLevelDisplayAnimator.SetTrigger("Blink");
        }

        /// <summary>
        /// The money per tick is converted from double to float before it reaches the particle data
        /// creator, so very large amounts lose precision.
        /// </summary>
        private void createProduceMoneyAnimation()
        {
            var data = _particleAnimationDataCreator.Create(
                _produceMoneyAnimationTemplate,
                (float) ProducerData.TotalMoneyPerTick,
                UIParticleType.WorldParticle);

            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }

        private void createProduceGloryAnimation()
        {
            var data = _particleAnimationDataCreator.Create(
                _produceGloryAnimationTemplate,
                (float) ProducerData.TotalGloryPerTick,
                UIParticleType.WorldParticle);

            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }
    }
}
