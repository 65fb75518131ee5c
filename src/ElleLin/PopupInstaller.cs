/*
 * Registers the popup factories and popup-related services with Zenject, using prefab references
 * assigned in the Unity Inspector. Most popups get a factory that instantiates a new copy of one
 * prefab on every Create call. Popups that have several variants instead register a prefab
 * collection together with a factory whose first argument is a string id and that is built through
 * CustomPrefabFactory. PopupCreationService is bound as a singleton on top of these factories, and
 * each factory its constructor takes has a binding here.
 */
using UnityEngine;
using Zenject;
using ElleLin.Backend;
using System;

namespace ElleLin 
{
    /// <summary>
    /// As a MonoInstaller, this component is run by Zenject, which calls InstallBindings while it
    /// builds its container.
    /// </summary>
    public class PopupInstaller : MonoInstaller<PopupInstaller> 
    {
        /// <summary>
        /// This field is filled in the Inspector, and each reference it holds is read when
        /// InstallBindings runs.
        /// </summary>
        [SerializeField] private Dependencies _dependencies;

        /// <summary>
        /// The Serializable attribute lets Unity serialize this nested class, so its fields appear
        /// in the Inspector under the field above.
        /// </summary>
        [Serializable]
        private class Dependencies 
        {
            [Header("Popups")]
            public AdvisorPopups AdvisorPopupPrefabs;
            public TranslatedListPopups TranslatedListPopupPrefabs;
            public UnlockManagerPopups UnlockManagerPopups;
            public TimeWarpPopups TimeWarpPopups;
            public AfterTimeWarpPopups AfterTimeWarpPopups;
            public OfflineTimePopupViewModel OfflineTimePopupPrefab;
            public ActionEventPopupView ActionEventPopupPrefab;
            public LevelUpPopupViewModel LevelUpPopupPrefab;
            public ReduceBuildTimePopupViewModel ReduceBuildTimePopupPrefab;
            public FinishBlueprintAssemblyPopup FinishBlueprintAssemblyPopup;
            public TownMultiBuildPopupViewModel MaximizeTownEfficiencyPopup;
            public DistributeWorkersOfTownPopupViewModel DistributeWorkersPopup;
            public RetrieveAllWorkersOfTownPopupViewModel RetrieveAllWorkersOfTownPopup;
            public ExitGamePopupViewModel ExitGamePopup;
            public BuildTownPopupViewModel BuildTownPopupPrefab;
            
            public UseEventfulDaysPopup EventfulDaysPopupPrefab;
            public VideoAdBonusPopup AdBonusPopupPrefab;
            public UnlockManagerPopup UnlockWorkerDistributionPopupViewModelPrefab;
            public TimeWarpPopup StartTownTimeWarpPopup;
            
            public RatingPopup RatingPopupPrefab;
            /// <summary>
            /// This popup gets no factory; InstallBindings binds the assigned object itself as a
            /// single instance.
            /// </summary>
            public VideoAdAlertPopup VideoAdAlertPopup;
            public BuyTownBuildingMaterialPopup BuyTownBuildingMaterialPopupPrefab;
            public AddBossTownTimePopup AddBossTownTimePopupPrefab;
            public UseWorkerManagerPopup UseWorkerManagerPopupPrefab;
            public WorkerManagerAlreadyInUsePopup WorkerManagerAlreadyInUsePopupPrefab;
            public DeviceMismatchPopup DeviceMismatchPopup;
            public SaveFailedPopup SaveFailedPopup;
            public LoginServiceRestartPopup LoginServiceRestartPopup;
            public LoginServiceFailedPopup LoginServiceFailedPopup;
            public AccountChangeUserPopup AccountChangeUserPopup;
        }

        /// <summary>
        /// These calls only register bindings. Zenject resolves them after installation, so the
        /// order of the calls here does not fix construction order.
        /// </summary>
        public override void InstallBindings() {
            // Each factory built by FromComponentInNewPrefab instantiates a fresh copy of the
            // referenced prefab on every Create call and returns the component of the bound type.
            Container.BindFactory<DeviceMismatchPopup.ConstructionData, DeviceMismatchPopup, DeviceMismatchPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.DeviceMismatchPopup);
            Container.BindFactory<SaveFailedPopup.ConstructionData, SaveFailedPopup, SaveFailedPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.SaveFailedPopup);
            Container.BindFactory<AccountChangeUserPopup.ConstructionData, AccountChangeUserPopup, AccountChangeUserPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.AccountChangeUserPopup);
            Container.BindFactory<LoginServiceFailedPopup.ConstructionData, LoginServiceFailedPopup, LoginServiceFailedPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.LoginServiceFailedPopup);
            Container.BindFactory<LoginServiceRestartPopup.ConstructionData, LoginServiceRestartPopup, LoginServiceRestartPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.LoginServiceRestartPopup);
            
            // One instance is registered under three contract types. Zenject's initialize and
            // dispose calls therefore reach the same object that consumers inject as the concrete
            // service.
            Container.Bind<DeviceMismatchService, IInitializable, IDisposable>().To<DeviceMismatchService>().AsSingle();
            Container.Bind<RemoteSaveFailedService, IInitializable, IDisposable>().To<RemoteSaveFailedService>().AsSingle();

            Container.BindFactory<
                OfflineTimePopupViewModel.ConstructionData, 
                OfflineTimePopupViewModel, 
                OfflineTimePopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.OfflineTimePopupPrefab);

            Container.BindFactory<
                ActionEventPopupView.ConstructionData, 
                ActionEventPopupView, 
                ActionEventPopupView.Factory
            >().FromComponentInNewPrefab(_dependencies.ActionEventPopupPrefab);

            Container.BindFactory<
                LevelUpPopupViewModel.ConstructionData, 
                LevelUpPopupViewModel, 
                LevelUpPopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.LevelUpPopupPrefab);

            Container.BindFactory<
                ReduceBuildTimePopupViewModel.ConstructionData, 
                ReduceBuildTimePopupViewModel, 
                ReduceBuildTimePopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.ReduceBuildTimePopupPrefab);

            Container.BindFactory<
                FinishBlueprintAssemblyPopup.ConstructionData, 
                FinishBlueprintAssemblyPopup, 
                FinishBlueprintAssemblyPopup.Factory
            >().FromComponentInNewPrefab(_dependencies.FinishBlueprintAssemblyPopup);

            Container.BindFactory<
                TownMultiBuildPopupViewModel.ConstructionData, 
                TownMultiBuildPopupViewModel, 
                TownMultiBuildPopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.MaximizeTownEfficiencyPopup);

            Container.BindFactory<
                DistributeWorkersOfTownPopupViewModel.ConstructionData, 
                DistributeWorkersOfTownPopupViewModel, 
                DistributeWorkersOfTownPopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.DistributeWorkersPopup);

            // The time-warp variants need two bindings. The first is the prefab collection, bound
            // under IdentifiablePrefabCollection<TimeWarpPopup>. The second is a factory taking a
            // string id plus construction data, built by CustomPrefabFactory instead of a fixed
            // prefab.
            Container.BindInstance<IdentifiablePrefabCollection<TimeWarpPopup>>(_dependencies.TimeWarpPopups).AsSingle();
            Container.BindFactory<
                string,
                TimeWarpPopup.ConstructionData, 
                TimeWarpPopup, 
                TimeWarpPopup.Factory
            >().FromFactory<CustomPrefabFactory<TimeWarpPopup.ConstructionData, TimeWarpPopup>>();

            Container.BindFactory<
                RetrieveAllWorkersOfTownPopupViewModel.ConstructionData, 
                RetrieveAllWorkersOfTownPopupViewModel, 
                RetrieveAllWorkersOfTownPopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.RetrieveAllWorkersOfTownPopup);

            // This factory is bound with no parameter types, which matches the argument-free
            // Create call in PopupCreationService.
            Container.BindFactory<
                ExitGamePopupViewModel,
                ExitGamePopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.ExitGamePopup);

            Container.BindFactory<
                BuildTownPopupViewModel.ConstructionData, 
                BuildTownPopupViewModel, 
                BuildTownPopupViewModel.Factory
            >().FromComponentInNewPrefab(_dependencies.BuildTownPopupPrefab);
            
            // Advisor popups carry no construction data, so the factory takes only the string id
            // and CustomPrefabFactory gets a single type argument.
            Container.BindInstance<IdentifiablePrefabCollection<AdvisorPopupViewModel>>(_dependencies.AdvisorPopupPrefabs).AsSingle();
            Container.BindFactory<
                string,
                AdvisorPopupViewModel, 
                AdvisorPopupViewModel.Factory
            >().FromFactory<CustomPrefabFactory<AdvisorPopupViewModel>>();

            // The translated-list popups follow the same pairing of prefab collection and keyed
            // factory as the time-warp popups, with list entries as the construction data.
            Container.BindInstance<IdentifiablePrefabCollection<TranslatedListPopupViewModel>>(_dependencies.TranslatedListPopupPrefabs).AsSingle();
            Container.BindFactory<
                string,
                TranslatedListPopupViewModel.ConstructionData, 
                TranslatedListPopupViewModel, 
                TranslatedListPopupViewModel.Factory
            >().FromFactory<CustomPrefabFactory<TranslatedListPopupViewModel.ConstructionData, TranslatedListPopupViewModel>>();

            // Both unlock popups, for multi build and for worker distribution, come from this one
            // collection and are chosen by the id string.
            Container.BindInstance<IdentifiablePrefabCollection<UnlockManagerPopup>>(_dependencies.UnlockManagerPopups).AsSingle();
            Container.BindFactory<
                string,
                UnlockManagerPopup.ConstructionData, 
                UnlockManagerPopup,
                UnlockManagerPopup.Factory
            >().FromFactory<CustomPrefabFactory<UnlockManagerPopup.ConstructionData, UnlockManagerPopup>>();

            // This factory is bound without parameters, like the exit-game popup.
            Container.BindFactory<RatingPopup, RatingPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.RatingPopupPrefab);

            Container.BindFactory<UseEventfulDaysPopup.ConstructionData, UseEventfulDaysPopup, UseEventfulDaysPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.EventfulDaysPopupPrefab);

            Container.BindFactory<VideoAdBonusPopup.ConstructionData, VideoAdBonusPopup, VideoAdBonusPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.AdBonusPopupPrefab);

            Container.BindFactory<BuyTownBuildingMaterialPopup.ConstructionData, BuyTownBuildingMaterialPopup, BuyTownBuildingMaterialPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.BuyTownBuildingMaterialPopupPrefab);

            Container.BindFactory<AddBossTownTimePopup.ConstructionData, AddBossTownTimePopup, AddBossTownTimePopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.AddBossTownTimePopupPrefab);
                
            // The after-time-warp popups also pair a collection with a keyed factory.
            // PopupCreationService asks it for the Town or Region id.
            Container.BindInstance<IdentifiablePrefabCollection<AfterTimeWarpPopup>>(_dependencies.AfterTimeWarpPopups).AsSingle();
            Container.BindFactory<
                string,
                AfterTimeWarpPopup.ConstructionData, 
                AfterTimeWarpPopup,
                AfterTimeWarpPopup.Factory
            >().FromFactory<CustomPrefabFactory<AfterTimeWarpPopup.ConstructionData, AfterTimeWarpPopup>>();

            // The referenced VideoAdAlertPopup object itself is injected as a single instance,
            // rather than a new copy being made per use.
            Container.BindInstance(_dependencies.VideoAdAlertPopup).AsSingle();

            Container.BindFactory<UseWorkerManagerPopup.ConstructionData, UseWorkerManagerPopup, UseWorkerManagerPopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.UseWorkerManagerPopupPrefab);

            // WorkerManagerData is the factory's parameter type here, instead of a nested
            // ConstructionData.
            Container.BindFactory<WorkerManagerData, WorkerManagerAlreadyInUsePopup, WorkerManagerAlreadyInUsePopup.Factory>()
                .FromComponentInNewPrefab(_dependencies.WorkerManagerAlreadyInUsePopupPrefab);

            // These are bound last. Both are singletons, and PopupCreationService takes the
            // factories registered above through its constructor.
            Container.Bind<PopupCreationService>().AsSingle();
            Container.Bind<PopupHandler>().AsSingle();
        }
    }
}
