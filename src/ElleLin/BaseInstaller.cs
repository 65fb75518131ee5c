/*
 * Registers the game's app-wide services, repositories, factories, pools and inspector-supplied
 * settings in one Zenject container, so other classes can receive them by injection. Most services
 * are bound AsSingle, which gives one shared instance per container. Those also marked NonLazy are
 * built while the container is constructed instead of on first request. Scene objects and assets
 * come in through serialized fields, mostly grouped in the nested Dependencies class, and are
 * exposed with BindInstance. Types bound alongside IInitializable, ITickable, ILateTickable or
 * IDisposable share one instance across those contracts, and Zenject's startup, per-frame and
 * teardown calls drive them.
 */
using System;
using Zenject;
using UnityEngine;
using ElleLin.Backend;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// As a MonoInstaller it runs from a context component in the scene, and Zenject calls
    /// InstallBindings when that context builds its container.
    /// </summary>
    public class BaseInstaller : MonoInstaller<BaseInstaller>
    {
        /// <summary>
        /// Inspector-assigned group of scene objects, prefabs and template assets. Every
        /// _dependencies member read in InstallBindings comes from here, so this field has to be
        /// filled in before the context installs.
        /// </summary>
        [SerializeField]
        private Dependencies _dependencies = null;
        /// <summary>
        /// The settings fields below default to null and are assigned in the inspector. Each is
        /// bound with BindInstance, so a class that asks for that settings type receives the
        /// inspector object.
        /// </summary>
        [SerializeField]
        DiamondCostsButton.Settings _diamondCostsButtonSettings = null;
        [SerializeField]
        AlvarioConfig _alvarioConfig = null;
        [SerializeField]
        WorkerManagerService.Settings _workerManagerServiceSettings = null;
        [SerializeField]
        public UIParticleAnimationCreationService.Settings _uIParticleAnimationCreationSettings = null;
        [SerializeField]
        public BlockableRepository.Settings _blockableRepositorySettings = null;
        [SerializeField]
        CheatService.Settings _cheatServiceSettings = null;
        [SerializeField]
        RegionTownsService.Settings _regionTownsServiceSettings = null;
        [SerializeField]
        ApplicationSettings _applicationSettings = null;
        [SerializeField]
        BossTownTemplates _bossTownTemplates = null;
        [SerializeField]
        DailyBonusCardTemplate _dailyBonusCardTemplate = null;
        [SerializeField]
        TouchInputHandler.Settings _touchInputHandlerSettings = null;

        /// <summary>
        /// Binding order here does not set construction order. Zenject registers every binding
        /// first and resolves an object's dependencies when it builds that object, so a service may
        /// be bound before the settings or repositories it needs.
        /// </summary>
        public override void InstallBindings()
        {
            Container.Bind<PrefabFactory>().AsSingle();

            // Binding both MainMenuHandler and IDisposable with To<MainMenuHandler> means requests
            // for either contract get the same single instance. Zenject calls Dispose on that
            // instance when the container is torn down.
            Container.Bind(typeof(MainMenuHandler), typeof(IDisposable))
                .To<MainMenuHandler>().AsSingle();
            Container.Bind<BuyProducerUpgradeService>().AsSingle();

            // The FS_ShadowManager from the inspector is registered as-is. ShadowHandler is
            // NonLazy, so it is created as soon as the container is built rather than when first
            // requested.
            Container.BindInstance(_dependencies.ShadowManager).AsSingle();
            Container.Bind<ShadowHandler>().AsSingle().NonLazy();

            Container.Bind<ConditionInitializationService>().AsSingle();
            Container.BindInstance(_dependencies.ActiveConditions).AsSingle();
            Container.Bind<ConditionsData>().AsSingle();

            // With FromComponentInNewPrefab, each Factory.Create call instantiates a fresh copy of
            // the prefab and returns its FeatureUnlockedParticleSystem component.
            Container.BindFactory<FeatureUnlockedParticleSystem, FeatureUnlockedParticleSystem.Factory>()
                .FromComponentInNewPrefab(_dependencies.featureUnlockedParticleSystem);

            Container.BindFactory<TickOutputViewModel, TickOutputViewModel.Factory>()
                .FromComponentInNewPrefab(_dependencies.tickOutPutViewModel);

            // This pool uses the same prefab as the factory above. Ten instances are instantiated
            // up front when the pool is created, and Spawn and Despawn reuse them, with more
            // instantiated if demand exceeds what is free.
            Container.BindMemoryPool<TickOutputViewModel, TickOutputViewModel.Pool>()
                .WithInitialSize(10)
                .FromComponentInNewPrefab(_dependencies.tickOutPutViewModel);

            Container.BindFactory<LevelUpEffectViewModel, LevelUpEffectViewModel.Factory>()
                .FromComponentInNewPrefab(_dependencies.LevelUpEffectPrefab);

            Container.Bind<LevelUpBonusService>().AsSingle();

            // CheatHandler is also registered as ITickable, so it is created at container build
            // and Zenject ticks it every frame. KeyInputHandler below follows the same pattern.
            Container.Bind(typeof(CheatHandler), typeof(ITickable))
                .To<CheatHandler>().AsSingle().NonLazy();

            // LoginService comes from an inspector reference rather than being constructed by the
            // container, so every consumer shares that scene object.
            Container.Bind<LoginService>().FromInstance(_dependencies.LoginService).AsSingle();
            Container.Bind(typeof(LocalisationService), typeof(IInitializable))
                .To<LocalisationService>().AsSingle();
            Container.Bind<ActionEventsRepository>().AsSingle();
            Container.Bind<DeviceService>().AsSingle();
            // FromNewComponentOnNewGameObject creates a new GameObject that carries a
            // GameStatusHandler component, and NonLazy makes this happen during container build.
            Container.Bind<GameStatusHandler>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.Bind<ProducerDataFactory>().AsSingle();
            Container.Bind<TownDataFactory>().AsSingle();
            Container.Bind<RegionDataFactory>().AsSingle();
            // Of the five creation services here, only the producer one is NonLazy. It exists from
            // container build, while the town, region, production chain and trade road services
            // wait until something requests them.
            Container.Bind<ProducerDataCreationService>().AsSingle().NonLazy();
            Container.Bind<TownDataCreationService>().AsSingle();
            Container.Bind<RegionDataCreationService>().AsSingle();
            Container.Bind<ProductionChainCreationService>().AsSingle();
            Container.Bind<TradeRoadCreationService>().AsSingle();

            Container.Bind<TutorialDataCreationService>().AsSingle();
            Container.Bind<KingdomDataRepository>().AsSingle();
            Container.Bind<RegionDatasRepository>().AsSingle();
            Container.Bind<TownDatasRepository>().AsSingle();
            Container.Bind<ObjectSelectionDatasRepository>().AsSingle();
            Container.Bind<CameraSaveDatasRepository>().AsSingle();
            Container.Bind<OfflineTimeDatasRepository>().AsSingle();
            Container.Bind<ProducerDatasRepository>().AsSingle();
            Container.Bind<TownBuildDatasRepository>().AsSingle();
            Container.Bind<ManagerUseDatasRepository>().AsSingle();
            Container.Bind<TownLevelUpBonusDatasRepository>().AsSingle();
            Container.Bind<WorkerManagerDataRepository>().AsSingle();
            Container.Bind<KingdomDataService>().AsSingle();
            Container.Bind<TradeCalculationService>().AsSingle();
            Container.Bind<SoftCurrencyService>().AsSingle();
            Container.Bind<HardCurrencyService>().AsSingle();
            Container.Bind<CurrencyExchangeService>().AsSingle();
            Container.Bind<RegionTownsService>().AsSingle();
            Container.BindInstance(_regionTownsServiceSettings).AsSingle();
            Container.Bind<TownLevelService>().AsSingle().NonLazy();
            Container.Bind<MaximizeEfficiencyService>().AsSingle();
            Container.Bind<DistributeWorkersService>().AsSingle();
            Container.Bind<RetrainWorkers>().AsSingle();
            Container.Bind<TimeWarpService>().AsSingle();
            Container.Bind<TimeWarpProcessService>().AsSingle();
            Container.Bind<ProducerLevelService>().AsSingle().NonLazy();
            // One BuildingViewModelHandler instance serves its own type, IInitializable and
            // IDisposable. Zenject calls its Initialize after container setup and its Dispose on
            // teardown.
            Container.Bind(typeof(BuildingViewModelHandler), typeof(IInitializable), typeof(IDisposable))
                .To<BuildingViewModelHandler>().AsSingle().NonLazy();

            Container.Bind<ProducerUpgradeService>().AsSingle();

            Container.Bind<TownHallService>().AsSingle();

            // FindObjectOfType runs once, while bindings are installed. A Localizer must therefore
            // already be active in a loaded scene at that point, and the instance found then is
            // what every consumer receives.
            Container.BindInstance(FindObjectOfType<Localizer>()).AsSingle();

            Container.Bind<ProducerOutputCalculationService>().AsSingle();
            Container.Bind<ProducerInputCalculationService>().AsSingle();

            // Runs FormattingInstaller's bindings into this same container.
            Container.Install<FormattingInstaller>();
            Container.Bind<ApplicationService>().AsSingle().NonLazy();
            Container.BindInstance(_applicationSettings).AsSingle();
            Container.Bind<RestartService>().AsSingle();
            Container.Bind(typeof(SilentSaveHandler), typeof(IInitializable), typeof(IDisposable)).To<SilentSaveHandler>().AsSingle().NonLazy();
            Container.Bind<AdTimingService>().AsSingle().NonLazy();
            Container.Bind(typeof(KeyInputHandler), typeof(ITickable))
                .To<KeyInputHandler>().AsSingle().NonLazy();

            // Particle System related stuff
            Container.Bind<UIParticleService>().AsSingle().NonLazy();
            Container.Bind<ScreenPositionsRepository>().AsSingle();
            Container.Bind<UIActionsRepository>().AsSingle();
            Container.Bind<UIParticleAnimationCreationService>().AsSingle();
            Container.Bind<UIParticleAnimationDataCreationService>().AsSingle();
            Container.Bind<UIParticleAnimationsDataRepository>().AsSingle();
            Container.Bind<CameraFocusPointsRepository>().AsSingle();
            Container.Bind<CameraService>().AsSingle();
            
            Container.Bind<ProducerViewModelBlockableService>().AsSingle();
            Container.Bind<RegionTownViewModelBlockableService>().AsSingle();

            Container.Bind<TutorialService>().AsSingle();
            // Use factory binding to create TutorialViewModel


            Container.BindFactory<TutorialViewModel.ConstructionData, TutorialViewModel, TutorialViewModel.Factory>()
                    .FromFactory<TutorialFactory>();

            Container.Bind<CheatService>().AsSingle();
            Container.BindInstance(_cheatServiceSettings).AsSingle();
            Container.Bind<ObjectSelectionService>().AsSingle();
            // Declares ProducerObjectSelectedSignal on this container, so it can be fired and
            // subscribed to through Zenject's SignalBus.
            Container.DeclareSignal<ProducerObjectSelectedSignal>();
            Container.BindInstance(_touchInputHandlerSettings).AsSingle();
            // A single TouchInputHandler is registered under InputHandler, its own type and three
            // lifecycle interfaces. Code asking for the general InputHandler gets this touch
            // implementation, and Zenject initializes it and calls Tick and LateTick on it every
            // frame.
            Container.Bind(typeof(InputHandler), typeof(TouchInputHandler), typeof(IInitializable), typeof(ITickable), typeof(ILateTickable)).To<TouchInputHandler>().AsSingle();

            
            // The prefab collection is bound so CustomPrefabFactory<OneTimeUIAnimation> can
            // receive it. OneTimeUIAnimation.Factory.Create takes a string argument that is passed
            // to that custom factory.
            Container.BindInstance<IdentifiablePrefabCollection<OneTimeUIAnimation>>(_dependencies.OneTimeAnimations).AsSingle();
            Container.BindFactory<string, OneTimeUIAnimation, OneTimeUIAnimation.Factory>()
                .FromFactory<CustomPrefabFactory<OneTimeUIAnimation>>();

            Container.BindInstance(_diamondCostsButtonSettings).AsSingle();
            Container.Bind<VIPService>().AsSingle();
            // These MonoBehaviour services are each created on their own new GameObject, not
            // looked up in the scene.
            Container.Bind<PremiumTimeService>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<ProductionBonusService>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInstance(_dailyBonusCardTemplate).AsSingle();
            Container.Bind<DailyBonusService>().AsSingle();
            // The repository is also registered as ITickable, so its Tick runs every frame.
            Container.Bind(typeof(DailyBonusDataRepository), typeof(ITickable)).To<DailyBonusDataRepository>().AsSingle();

            // This follows the same pattern as the one-time animation factory: the View prefab
            // collection is bound for CustomPrefabFactory<View>, and View.Factory.Create takes a
            // string.
            Container.Bind<IdentifiablePrefabCollection<View>>().FromInstance(_dependencies.ViewPrefabs).AsSingle();
            Container.BindFactory<string, View, View.Factory>()
                .FromFactory<CustomPrefabFactory<View>>();

            Container.Bind<EventfulDaysItemService>().AsSingle();
            Container.Bind<EventfulDaysService>().FromNewComponentOnNewGameObject().AsSingle();

            Container.Bind<TownService>().AsSingle();
            Container.BindInstance(_bossTownTemplates).AsSingle();
            Container.Bind<BossTownDataRepository>().AsSingle();
            Container.Bind<BossTownService>().AsSingle();
            Container.Bind<ProducerService>().AsSingle();

            // BluePrints
            Container.Bind<BluePrintRepository>().AsSingle();
            Container.Bind<BluePrintService>().AsSingle();
            Container.Bind<BluePrintDropService>().AsSingle();
            Container.Bind<ProducerBluePrintService>().AsSingle();

            // Worker Manager
            Container.Bind<WorkerManagerService>().AsSingle();

            Container.BindInstance(_workerManagerServiceSettings).AsSingle();

            Container.BindInstance(_alvarioConfig).AsSingle();


            Container.Bind<MessagingService>().AsSingle();
            Container.Bind<MessagingData>().AsSingle();

            // Templates
            Container.BindInstance(_dependencies.TownTemplatesObject).AsSingle();
            Container.Bind<TownTemplateRepository>().AsSingle();
            // Template assets are exposed by their own type, so a class that asks for
            // ProducerTemplates, for instance, receives the inspector asset.
            Container.BindInstance(_dependencies.ProducerTemplatesObject).AsSingle();
            Container.BindInstance(_dependencies.ProductTemplatesObject).AsSingle();
            Container.Bind<ProducerTemplateRepository>().AsSingle();
            Container.BindInstance(_dependencies.RegionTemplatesObject).AsSingle();
            Container.Bind<RegionTemplateRepository>().AsSingle();
            Container.BindInstance(_dependencies.TutorialTemplatesObject).AsSingle();
            Container.Bind<TutorialTemplateRepository>().AsSingle();
            Container.BindInstance(_dependencies.UnlockableConditionsTemplatesObject).AsSingle();
            Container.Bind<UnlockConditionsTemplateRepository>().AsSingle();

            // The explicit ColorSelection type argument registers the asset under exactly that
            // contract.
            Container.BindInstance<ColorSelection>(_dependencies.ProductPathColorsSelection).AsSingle();


            Container.BindInstance(_uIParticleAnimationCreationSettings).AsSingle();

            Container.BindInstance(_blockableRepositorySettings).AsSingle();
            Container.Bind<BlockableRepository>().AsSingle();
            Container.Bind<BlockableService>().AsSingle();


            Container.Bind<BackActionService>().AsSingle();
            Container.Bind<BackActionDataRepository>().AsSingle();


        }

        /// <summary>
        /// Marked Serializable so Unity shows and saves these fields in the BaseInstaller
        /// inspector. The Header attributes only group them there.
        /// </summary>
        [Serializable]
        private class Dependencies
        {        
            [Header("FastShadows")]
            public FS_ShadowManager ShadowManager;

            [Header("Conditions")]
            public Conditions ActiveConditions;
            
            [Header("UIEffects")]
            public LevelUpEffectViewModel LevelUpEffectPrefab;
                    
            [Header("ParticleSystems")]
            public FeatureUnlockedParticleSystem featureUnlockedParticleSystem;

            [Header("UI Elements")]
            public TickOutputViewModel tickOutPutViewModel;
            public OneTimeUIAnimations OneTimeAnimations;
            public Views ViewPrefabs;

            [Header("Login Service")]
            public LoginService LoginService;

            [Header("Templates")]
            public TownTemplates TownTemplatesObject;
            public ProducerTemplates ProducerTemplatesObject;
            public ProductTemplates ProductTemplatesObject;
            public RegionTemplates RegionTemplatesObject;
            public TutorialTemplates TutorialTemplatesObject;
            public UnlockConditionTemplates UnlockableConditionsTemplatesObject;
            public ColorSelection ProductPathColorsSelection;
            
        }
    }
}
