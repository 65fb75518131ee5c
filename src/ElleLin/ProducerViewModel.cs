/*
 * Drives one producer building's view from its ProducerData. It sets animator values for build
 * state, visual level, upgrades and animation speed, fades the worker head, and handles the
 * shadow, sounds and floating per-tick output numbers. Injection loads the template and data and
 * registers the data observers. Start caches the level-0 build cost, hooks the blueprint claim
 * event, sets the initial view and adds the buildable observers. OnDestroy undoes each of these
 * steps, and Update reports the building's screen position every frame.
 */
using System;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ProducerViewModel : BuildingViewModel
    {
        [SerializeField]
        private float _animationTapFactor = 6f;

        [SerializeField]
        private float _animationFactorWhileSelfProduction = 1f;

        [SerializeField]
        private float _minIntervalBetweenTickDisplaysInSeconds = 2f;

        [SerializeField]
        private ProducerType _producerType;

        [SerializeField]
        private SelectableID _selectableID;

        [SerializeField]
        private Animator workerHeadAnimator;

        [SerializeField]
        private AudioClip _buildingAnimationAudio;

        [SerializeField]
        private AudioClip _upgradeAnimationAudio;

        /// <summary>
        /// This is the key under which Update reports positions. It is set in Start, which Unity
        /// runs before the first Update.
        /// </summary>
        private string _producerTypeString;	
        private ProducerTemplateRepository _templateHandler;
        private BuildingViewModelHandler _producerViewModelHandler;
        private TickOutputViewModel.Pool _tickOutputViewModelPool;
        private ProducerViewModelBlockableService _producerViewModelBlockableService;
        private ConfigService configService;
        private ScreenPositionsRepository _screenPositions;
        private ProducerBluePrintService producerBlueprintService;

        protected ProducerData _producerData;
        /// <summary>
        /// The setter raises OnProducerDataLoaded only when a different reference is assigned;
        /// assigning the same object again does nothing.
        /// </summary>
        public ProducerData Data
        {
            get => _producerData;
            set
            {
                if (_producerData == value) return;
                _producerData = value;
                OnProducerDataLoaded?.Invoke();
            }
        }
        public event Action OnProducerDataLoaded;

        private float _baseAnimationFactor;


        protected ProducerTemplate _template;

        [SerializeField]
        private Canvas _tickDisplayCanvas;

        private float _timeOfLastTickDisplay;
        private double _skippedMoneyToDisplay;
        private double _skippedGloryToDisplay;

        /// <summary>
        /// This is the money cost at level 0. It is cached once in Start and reused by
        /// checkProducerBuildable each time a buildable observer fires.
        /// </summary>
        private double _producerBuildCosts;

        private const string _buildableAnimatorParameter = "buildable";
        private const string _upgradeAnimatorParameter = "Upgrade";
        private const string _visualsLevelAnimatorParameter = "VisualsLevel";

        private SoundService soundService;
        /// <summary>
        /// The scene search runs on first use and its result is cached; it runs again on later
        /// reads while the result is still null.
        /// </summary>
        public SoundService SoundService
        {
            get
            {
                if (soundService == null) soundService = FindObjectOfType<SoundService>();
                return soundService;
            }
        }

        public ProducerViewModel() { }

        /// <summary>
        /// The view model registers itself with the view-model handler here. initFields runs before
        /// the last two services are assigned and does not read them.
        /// </summary>
        [Inject]
        public void Construct(ProducerTemplateRepository templateHandler, 
                              BuildingViewModelHandler producerViewModelHandler,
                              TickOutputViewModel.Pool tickOutputViewModelPool,
                              ProducerViewModelBlockableService producerViewModelBlockableService,
                              ConfigService configService,
                              ScreenPositionsRepository screenPositions,
                              ProducerBluePrintService producerBlueprintService)
        {
            _templateHandler = templateHandler;
            _producerViewModelHandler = producerViewModelHandler;
            _tickOutputViewModelPool = tickOutputViewModelPool;
            _producerViewModelBlockableService = producerViewModelBlockableService;
            this.configService = configService;
            initFields();
            _producerViewModelHandler.AddProducerViewModel(this);
            _screenPositions = screenPositions;
            this.producerBlueprintService = producerBlueprintService;
        }


        /// <summary>
        /// The screen point falls back to Vector3.zero when no camera is tagged as main; the world
        /// position is always sent.
        /// </summary>
        private void Update()
        {
            _screenPositions.AddPosition(_producerTypeString,
                                        Camera.main != null ?
                                            Camera.main.WorldToScreenPoint(transform.position) : Vector3.zero, 
                                        transform.position
                                        );
        }

        /// <summary>
        /// The producer type string is set first so that Update has its key. attachToBlueprint and
        /// initView rely on _template and _producerData, which were loaded during injection.
        /// </summary>
        protected override void Start()
        {
            _producerTypeString = _producerType.ToString();
            base.Start();

            _producerBuildCosts = configService.ProducerMoneyCost(_producerData, 0);

            attachToBlueprint();

            initView();
            initBuildableObserver();
        }

        //initialisations
        private void initFields()
        {
            _template = _templateHandler.GetTemplateOfLocation(_producerType);
            fetchProducerData();
        }
        private void fetchProducerData()
        {
            // Assigning Data fires OnProducerDataLoaded when the value changes; this happens
            // before initData registers the observers.
            Data = _townData.GetProducerDataOfLocation(_producerType);
            initData();
        }
        private void initData()
        {
            initDataObserver();
            checkBaseAnimationFactor();
            calculateAnimationSpeed();
        }
        private void initView()
        {
            // A producer counts as built from output level 1. The buildable flag is true only for
            // an unbuilt producer whose precursors are built and whose money covers the level-0
            // cost.
            var isBuilt = _producerData != null && _producerData.OutputLevel > 0;
            var enoughMoneyForProducer = _townData.GetCurrency(SoftCurrency.Money) >= configService.ProducerMoneyCost(_producerData, 0);
            var isBuildable = _producerData.PrecursorProducersAreBuilt && enoughMoneyForProducer;

            if (isBuilt)
            {
                checkVisualUpgrade(false);
            }
            _animator.SetBool(_buildableAnimatorParameter, !isBuilt && isBuildable);
            if (_shadow != null)
            {
                _shadow.isStatic = isBuilt;
                // Coroutines can only start on an active, enabled behaviour, so the shadow toggle
                // is skipped when it is not; isStatic is still updated.
                if (isActiveAndEnabled)
                {
                    StartCoroutine(toggleShadow(isBuilt));
                }
            }

            updateWorkerHeadFade();
        }
        private void initDataObserver()
        {
            _producerData.OnTickFinished += onProducerTickFinished;
            _producerData.addObserver(ProducerData.ObservableOptions.TapFactor, calculateAnimationSpeed);
            _producerData.addObserver(ProducerData.ObservableOptions.OutputLevel, handleOutputLevelUp);

            // checkDisplayBuilding is only needed until the first build and removes itself once
            // OutputLevel reaches 1. That is why removeDataObserver removes it only while the
            // level is still 0 or below.
            if (_producerData.OutputLevel <= 0)
            {
                _producerData.addObserver(ProducerData.ObservableOptions.OutputLevel, checkDisplayBuilding);
            }
            _producerData.addObserver(ProducerData.ObservableOptions.WorkerLevel, handleWorkerLevelUp);
            _producerData.addObserver(ProducerData.ObservableOptions.TotalProductionEfficiency, calculateAnimationSpeed);
        }
        private void initBuildableObserver()
        {
            _producerData.addObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible, checkProducerBuildable);
            _producerData.addObserver(ProducerData.ObservableOptions.PrecursorProducersAreBuilt, checkProducerBuildable);
            checkProducerBuildable();
        }

        protected override void addBlockableID()
        {
            _producerViewModelBlockableService.AddBlockableIDsForProducer(this);
        }

        //clean up
        protected override void OnDestroy()
        {
            base.OnDestroy();
            removeDataObserver();
            removeBuildableObserver();
            _producerViewModelHandler.RemoveProducerViewModel(this);
            detachFromBlueprint();
        }
        private void removeDataObserver()
        {
            _producerData.OnTickFinished -= onProducerTickFinished;
            _producerData.removeObserver(ProducerData.ObservableOptions.TapFactor, calculateAnimationSpeed);
            _producerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, handleOutputLevelUp);
            _producerData.removeObserver(ProducerData.ObservableOptions.WorkerLevel, handleWorkerLevelUp);
            if (_producerData.OutputLevel <= 0)
            {
                _producerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, checkDisplayBuilding);
            }
            _producerData.removeObserver(ProducerData.ObservableOptions.TotalProductionEfficiency, calculateAnimationSpeed);
        }
        private void removeBuildableObserver()
        {
            _producerData.removeObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible, checkProducerBuildable);
            _producerData.removeObserver(ProducerData.ObservableOptions.PrecursorProducersAreBuilt, checkProducerBuildable);
        }

        protected override void removeBlockableID()
        {
            _producerViewModelBlockableService.RemoveBlockableIDsForProducer(this);
        }

        //data changes, animator changed
        private void handleOutputLevelUp()
        {
            updateWorkerHeadFade();

            // Level 0 or below resets the visual level and hides the shadow. Only levels above 1
            // fire the Upgrade trigger. The first build, level 1, is animated by build() through
            // checkDisplayBuilding.
            if (_producerData.OutputLevel <= 0)
            {
                _animator.SetInteger(_visualsLevelAnimatorParameter, 0);
                StartCoroutine(toggleShadow(false));
                return;
            }

            if (_producerData.OutputLevel > 1)
            {
                _animator.SetTrigger(_upgradeAnimatorParameter);
            }
            checkVisualUpgrade(true);
        }
        private void checkDisplayBuilding()
        {
            if (_producerData.OutputLevel >= 1)
            {
                build();
                _producerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, checkDisplayBuilding);
            }

            updateWorkerHeadFade();
        }

        /// <summary>
        /// The visual level is the number of config thresholds met in a row. With thresholds 1, 10
        /// and 25: level 5 gives 1, and level 30 gives 2 without an active blueprint or 3 with one,
        /// because index 2 also needs the blueprint.
        /// </summary>
        private void checkVisualUpgrade(bool playUpgradeSound)
        {
            var upgradeLevel = 0;
            // The loop stops at the first threshold that is not met. The threshold array is
            // fetched again from the config on each pass.
            for (; upgradeLevel < configService.ProducerVisualUpgradeLevel(_producerData).Length; upgradeLevel++)
            {
                var upgradeOk = _producerData.OutputLevel >= configService.ProducerVisualUpgradeLevel(_producerData)[upgradeLevel];

                if (upgradeLevel == 2) // ultimate set-up possible -> need blueprint
                {
                    var hasActiveBluePrint = producerBlueprintService.HasActiveBluePrint(_template.BluePrintType);
                    upgradeOk &= hasActiveBluePrint;
                }

                if (!upgradeOk)
                {
                    break;
                }
            }

            // The upgrade sound plays whenever it is requested above level 1, even if the visual
            // level ends up unchanged.
            var shouldPlayUpgradeSound = playUpgradeSound && _producerData.OutputLevel > 1;
            if (shouldPlayUpgradeSound) SoundService.PlayInstancedSound(_upgradeAnimationAudio);

            if (upgradeLevel == _animator.GetInteger(_visualsLevelAnimatorParameter)) return;

            _animator.SetInteger(_visualsLevelAnimatorParameter, upgradeLevel);
        }

        private bool isBuilt => _producerData != null && _producerData.OutputLevel > 0;
        private bool hasWorkers => _producerData != null && _producerData.WorkerLevel > 0;

        private void updateWorkerHeadFade()
        {
            if (workerHeadAnimator == null) return;

            // The head fades out only for a built producer that has no workers. Without a worker
            // head animator, the method does nothing.
            var workerHeadOff = isBuilt && !hasWorkers;
            workerHeadAnimator.SetBool("Fade", workerHeadOff);
        }

        private void handleWorkerLevelUp()
        {
            updateWorkerHeadFade();

            // _selectionAnimatorParameter is inherited. The base factor is recomputed before the
            // speed because calculateAnimationSpeed reads it.
            if (_producerData.WorkerLevel > 0)
            {
                _animator.SetTrigger(_selectionAnimatorParameter);
            }
            checkBaseAnimationFactor();
            calculateAnimationSpeed();
        }

        protected override void toggleSelection(bool isSelected)
        {
            base.toggleSelection(isSelected);
        }

        /// <summary>
        /// This uses the cost cached in Start. Unlike initView, it does not read OutputLevel, so
        /// the flag follows only the precursors and the money.
        /// </summary>
        protected virtual void checkProducerBuildable()
        {
            var enoughMoneyForProducer = _townData.GetCurrency(SoftCurrency.Money) >= _producerBuildCosts;
            var isBuildable = _producerData.PrecursorProducersAreBuilt && enoughMoneyForProducer;
            _animator.SetBool(_buildableAnimatorParameter, isBuildable);
        }

        //tick display helper methods
        private void onProducerTickFinished()
        {
            handleTick();
        }

        /// <summary>
        /// Ticks inside the minimum interval add to a running sum that the next shown display
        /// includes. With a 2-second interval and 10 money every 0.5 s, t=2.0 shows 10, t=2.5 to
        /// 3.5 add 30, and t=4.0 shows 40. _timeOfLastTickDisplay starts at 0, so ticks in the
        /// first 2 seconds only add to the sum.
        /// </summary>
        private void handleTick()
        {
            if (Time.time - _timeOfLastTickDisplay >= _minIntervalBetweenTickDisplaysInSeconds)
            {
                _timeOfLastTickDisplay = Time.time;
                createTickDisplay();

                _skippedMoneyToDisplay = 0;
                _skippedGloryToDisplay = 0;
           }
            else
            {
                _skippedMoneyToDisplay += _producerData.TotalMoneyPerTick;
                _skippedGloryToDisplay += _producerData.TotalGloryPerTick;
            }
        }

        private void createTickDisplay()
        {
            var tickOutput = _tickOutputViewModelPool.Spawn();

            // If the pool hands back a null or destroyed item, no display is created.
            if (tickOutput == null || tickOutput.gameObject == null) return;

            // Passing false keeps the item's local layout values instead of preserving its world
            // position under the canvas.
            tickOutput.transform.SetParent(_tickDisplayCanvas.transform, false);

            tickOutput.SetMoney(_producerData.TotalMoneyPerTick + _skippedMoneyToDisplay);
            tickOutput.SetGlory(_producerData.TotalGloryPerTick + _skippedGloryToDisplay);

            // despawnTickDisplay removes this handler again, so a reused pooled item holds one
            // subscription for each spawn.
            tickOutput.OnAnimationFinished += despawnTickDisplay;
        }

        private void despawnTickDisplay(TickOutputViewModel tickOutput)
        {
            tickOutput.OnAnimationFinished -= despawnTickDisplay;
            _tickOutputViewModelPool.Despawn(tickOutput);
        }

        // additional animation helper methods
        private void build()
        {
            if (_shadow != null)
            {
                activateShadow();
            }

            _animator.SetInteger(_visualsLevelAnimatorParameter, 1);
            SoundService.PlayInstancedSound(_buildingAnimationAudio);
        }
        private void checkBaseAnimationFactor()
        {
            // The animation runs by itself only when a template exists and there is at least one
            // worker. Otherwise the speed comes from taps alone.
            _baseAnimationFactor = (_template != null && _producerData.WorkerLevel >= 1) ? _animationFactorWhileSelfProduction : 0.0f;
        }
        private void calculateAnimationSpeed()
        {
            // Speed is base factor × efficiency + tap factor × _animationTapFactor. For example, 1
            // × 1.5 + 0.5 × 6 gives 4.5.
            _animator.SetFloat("TapFactor", (_baseAnimationFactor * _producerData.TotalProductionEfficiency) + (_producerData.TapFactor * _animationTapFactor));
        }

        public override bool IsSelectable()
        {
            return _producerViewModelBlockableService.IsProducerViewModelSelectable(this);
        }
        public override bool IsDeselectable()
        {
            return _producerViewModelBlockableService.IsProducerViewModelDeselectable(this);
        }

        public override string GetSelectableID()
        {
            return _selectableID.ToString();
        }

        // getter and setter
        public ProducerType ProducerType => _producerType;
        public ProducerData ProducerData => _producerData;

        /// <summary>
        /// Claiming the blueprint can unlock visual level index 2, so a claim re-runs the visual
        /// check with sound. detachFromBlueprint looks up the blueprint the same way to remove the
        /// same handler.
        /// </summary>
        private void attachToBlueprint()
        {
            var bluePrint = producerBlueprintService.FindByProducerType(_template.BluePrintType);
            if (bluePrint != null)
            {
                bluePrint.OnClaim += checkVisualUpgradeOnBlueprintClaim;
            }
        }

        private void detachFromBlueprint()
        {
            var bluePrint = producerBlueprintService.FindByProducerType(_template.BluePrintType);
            if (bluePrint != null)
            {
                bluePrint.OnClaim -= checkVisualUpgradeOnBlueprintClaim;
            }
        }


        private void checkVisualUpgradeOnBlueprintClaim(BluePrint bluePrint)
        {
            checkVisualUpgrade(true);
        }
    }
}
