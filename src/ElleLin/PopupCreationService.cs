/*
 * Creates popup instances by wrapping each call's arguments in that popup's ConstructionData and
 * passing them to an injected Zenject factory. Advisor, translated-list, unlock-manager, time-warp
 * and after-time-warp popups share one factory per popup type. For these, a string id selects the
 * variant, and that id is the name of an enum member. The remaining popups each use a factory
 * bound to a single prefab. All factories arrive through the constructor from the bindings in
 * PopupInstaller. The service holds no state beyond those readonly factories, so its methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElleLin.Backend;

namespace ElleLin 
{
    /// <summary>
    /// PopupInstaller binds this class AsSingle, so every consumer injected with it shares one
    /// instance and therefore the same set of factories.
    /// </summary>
    public class PopupCreationService 
    {
        /// <summary>
        /// Its Create takes only an id string and no construction data; every advisor method
        /// reaches it through createAdvisorPopup.
        /// </summary>
        private readonly AdvisorPopupViewModel.Factory _advisorPopupFactory;
        private readonly ActionEventPopupView.Factory _actionEventPopupFactory;
        private readonly TownMultiBuildPopupViewModel.Factory _multiBildPopupFactory;
        private readonly DistributeWorkersOfTownPopupViewModel.Factory _distributeWorkersPopupFactory;
        private readonly UseWorkerManagerPopup.Factory _useWorkerManagerPopupFactory;
        private readonly UnlockManagerPopup.Factory _unlockManagerPopupFactory;
        private readonly RetrieveAllWorkersOfTownPopupViewModel.Factory _retrieveAllWorkersOfTownPopupFactory;
        /// <summary>
        /// Serves both the town and the region time-warp popups; the id string passed to Create
        /// selects between the two.
        /// </summary>
        private readonly TimeWarpPopup.Factory _startTownTimeWarpPopupFactory;
        private readonly TranslatedListPopupViewModel.Factory _translatedListPopupFactory;
        private readonly BuildTownPopupViewModel.Factory _buildTownPopupFactory;
        private readonly ExitGamePopupViewModel.Factory _exitGamePopupFactory;
        private readonly ReduceBuildTimePopupViewModel.Factory _reduceBuildTimePopupFactory;
        private readonly FinishBlueprintAssemblyPopup.Factory finishBlueprintAssemblyPopupFactory;
        private readonly LevelUpPopupViewModel.Factory _levelUpPopupFactory;
        private readonly OfflineTimePopupViewModel.Factory _offlineTimePopupFactory;
        private readonly UseEventfulDaysPopup.Factory _useEventfulDaysPopupFactory;
        private readonly AfterTimeWarpPopup.Factory _afterTimeWarpPopupFactory;
        private readonly VideoAdBonusPopup.Factory _videoAdBonusPopupFactory;
        private readonly BuyTownBuildingMaterialPopup.Factory _buyTownBuildingMaterialPopupFactory;
        private readonly AddBossTownTimePopup.Factory _addBossTownTimePopupFactory;
        private readonly WorkerManagerAlreadyInUsePopup.Factory _workerManagerAlreadyInUsePopupFactory;

        /// <summary>
        /// Zenject fills these parameters by type, so their order need not match the field order.
        /// Each factory type here has a binding in PopupInstaller, and a new factory parameter
        /// needs a matching binding there, or resolving this service fails.
        /// </summary>
        public PopupCreationService(
            AdvisorPopupViewModel.Factory advisorPopupFactory,
            ActionEventPopupView.Factory actionEventPopupFactory,
            TownMultiBuildPopupViewModel.Factory multiBildPopupFactory,
            DistributeWorkersOfTownPopupViewModel.Factory distributeWorkersPopupFactory,
            UnlockManagerPopup.Factory unlockManagerPopupFactory,
            RetrieveAllWorkersOfTownPopupViewModel.Factory retrieveAllWorkersOfTownPopupFactory,
            TimeWarpPopup.Factory townTimeWarpPopupFactory,
            TranslatedListPopupViewModel.Factory translatedListPopupFactory,
            BuildTownPopupViewModel.Factory buildTownPopupFactory,
            ExitGamePopupViewModel.Factory exitGamePopupFactory,
            LevelUpPopupViewModel.Factory levelUpPopupFactory,
            OfflineTimePopupViewModel.Factory offlineTimePopupFactory,
            ReduceBuildTimePopupViewModel.Factory reduceBuildTimePopupFactory,
            UseEventfulDaysPopup.Factory useEventfulDaysPopupFactory,
            AfterTimeWarpPopup.Factory afterTimeWarpPopupFactory,
            VideoAdBonusPopup.Factory videoAdBonusPopupFactory,
            BuyTownBuildingMaterialPopup.Factory buyTownBuildingMaterialPopupFactory,
            AddBossTownTimePopup.Factory addBossTownTimePopupFactory,
            FinishBlueprintAssemblyPopup.Factory finishBlueprintAssemblyPopupFactory,
            UseWorkerManagerPopup.Factory useWorkerManagerPopupFactory,
            WorkerManagerAlreadyInUsePopup.Factory workerManagerAlreadyInUsePopupFactory) {
            _advisorPopupFactory = advisorPopupFactory;
            _actionEventPopupFactory = actionEventPopupFactory;
            _multiBildPopupFactory = multiBildPopupFactory;
            _distributeWorkersPopupFactory = distributeWorkersPopupFactory;
            _retrieveAllWorkersOfTownPopupFactory = retrieveAllWorkersOfTownPopupFactory;
            _unlockManagerPopupFactory = unlockManagerPopupFactory;
            _startTownTimeWarpPopupFactory = townTimeWarpPopupFactory;
            _translatedListPopupFactory = translatedListPopupFactory;
            _buildTownPopupFactory = buildTownPopupFactory;
            _exitGamePopupFactory = exitGamePopupFactory;
            _levelUpPopupFactory = levelUpPopupFactory;
            _offlineTimePopupFactory = offlineTimePopupFactory;
            _reduceBuildTimePopupFactory = reduceBuildTimePopupFactory;
            _useEventfulDaysPopupFactory = useEventfulDaysPopupFactory;
            _afterTimeWarpPopupFactory = afterTimeWarpPopupFactory;
            _videoAdBonusPopupFactory = videoAdBonusPopupFactory;
            _buyTownBuildingMaterialPopupFactory = buyTownBuildingMaterialPopupFactory;
            _addBossTownTimePopupFactory = addBossTownTimePopupFactory;
            _useWorkerManagerPopupFactory = useWorkerManagerPopupFactory;
            // The explicit this is required because this field has no underscore prefix, so the
            // parameter of the same name would otherwise shadow it.
            this.finishBlueprintAssemblyPopupFactory = finishBlueprintAssemblyPopupFactory;
            _workerManagerAlreadyInUsePopupFactory = workerManagerAlreadyInUsePopupFactory;
        }
        
        /// <summary>
        /// This advisor method and the ones below differ only in the ConstructionOption they pass.
        /// createAdvisorPopup turns that option into the id string.
        /// </summary>
        public PopupViewModel CreateIncreaseVIPLevelForMoreUsesPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.IncreaseVIPLevelForMoreUses);
        }

        public PopupViewModel CreateDistributeWorkersBeforeTimeWarpPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NotEnoughProductionForTimeWarp);
        }

        public PopupViewModel CreateNotEnoughWorkersForDistributionPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NotEnoughWorkersForDistribution);
        }

        public PopupViewModel CreateNotEnoughMoneyForMultiBuildPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NotEnoughMoneyForMultiBuild);
        }

        public PopupViewModel CreateNotEnoughWorkersForRetrainingPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NotEnoughWorkersForRetraining);
        }

        public PopupViewModel CreateKingdomLevelDescriptionPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.KingdomLevelDescription);
        }

        public PopupViewModel CreateNotEnoughBuildingMaterialPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NotEnoughBuldingMaterial);
        }

        public PopupViewModel CreateKingdomViewLockedPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.KingdomViewLocked);
        }

        public PopupViewModel CreateUseInTownHallPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.UseInTownHall);
        }

        public PopupViewModel CreateDragonIslandTeaserPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.DragonIslandTeaser);
        }

        /// <summary>
        /// The boss town type decides which advisor variant is shown. Only the two listed types
        /// have a matching option.
        /// </summary>
        public PopupViewModel CreateNoManagerInBossTownPopup(BossTownType type) {
            switch(type) {
                case BossTownType.GrasSettingBoss:
                    return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NoManagerInDragonBossTown);
                case BossTownType.TropicsSettingBoss:
                    return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.NoManagerInTropicalSettingBossTown);
                default:
                    // Any other BossTownType value ends here. A new member added to that enum
                    // needs its own case, or this method throws instead of creating a popup.
                    throw new Exception("There is no case defined for BossTownType: " + type);
            }
        }

        public PopupViewModel CreateCredentialsWrongPopup() {
            return createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption.CredentialsWrong);
        }

        /// <summary>
        /// Enum ToString yields the member name. For example, ConstructionOption.KingdomViewLocked
        /// becomes "KingdomViewLocked", which is the id handed to the factory. Renaming an enum
        /// member therefore changes the id that is sent.
        /// </summary>
        private PopupViewModel createAdvisorPopup(AdvisorPopupViewModel.ConstructionOption option) {
            return _advisorPopupFactory.Create(option.ToString());
        }

        /// <summary>
        /// Both list popups pass their option name as the id and the given names as the list
        /// entries.
        /// </summary>
        public PopupViewModel CreateBuildProducerFirstPopup(List<string> precursorNames) {
            return createTranslatedListPopup(TranslatedListPopupViewModel.ConstructionOption.BuildProducerFirst.ToString(), precursorNames);
        }

        public PopupViewModel CreateBuildTownsFirstPopup(List<string> precursorNames) {
            return createTranslatedListPopup(TranslatedListPopupViewModel.ConstructionOption.BuildTownsFirst.ToString(), precursorNames);
        }

        /// <summary>
        /// The entries list is handed to the construction data as received. Nothing here checks it
        /// for null or empty.
        /// </summary>
        private PopupViewModel createTranslatedListPopup(string popupID, List<string> entries) {
            var invokeData = new TranslatedListPopupViewModel.ConstructionData(entries);
            return _translatedListPopupFactory.Create(popupID, invokeData);
        }

        public PopupViewModel CreateActionEventPopup(ActionEvent actionEvent) {
            // This check rejects a null event before any construction data is built or a popup is
            // instantiated.
            if (actionEvent == null) {
                throw new ArgumentNullException();
            }

            var invokeData = new ActionEventPopupView.ConstructionData(actionEvent);
            return _actionEventPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// Creates the time-warp popup for a single town. It differs from CreateRegionTimeWarpPopup
        /// only in the item type, the final flag and the id.
        /// </summary>
        public PopupViewModel CreateTownTimeWarpPopup(
            ManagerUseData useData,
            Action submitAction,
            double diamondCosts, 
            double earnedMoney,
            double earnedGlory,
            float durationInHours,
            string descriptionText,
            string earningsText)
        {
            // The arguments are positional. The constructor takes descriptionText before the
            // earnings values, which differs from this method's parameter order, so any reordering
            // must follow the constructor. The final flag is false here and true in the region
            // variant.
            var invokeData = new TimeWarpPopup.ConstructionData(
                InventoryItemType.TownTimeWarp,
                useData,
                submitAction,
                diamondCosts,
                descriptionText,
                earnedMoney,
                earnedGlory,
                durationInHours,
                earningsText,
                false
            );

            // The name of the Town option is the id that selects the variant from the shared
            // time-warp factory.
            return _startTownTimeWarpPopupFactory.Create(
                TimeWarpPopup.ConstructionOption.Town.ToString(),
                invokeData
            );
        }

        /// <summary>
        /// This is the town popup shown after a time warp. Its final flag is true, the reverse of
        /// CreateTownTimeWarpPopup, and CreateRegionAfterTimeWarpPopup passes false.
        /// </summary>
        public PopupViewModel CreateTownAfterTimeWarpPopup(
            Action submitAction,
            double earnedMoney,
            double earnedGlory,
            string descriptionText,
            string earningsText)
        {
            // As with TimeWarpPopup, descriptionText comes before the earnings values in this
            // constructor. Unlike the time-warp popup, there is no duration or diamond cost.
            var invokeData = new AfterTimeWarpPopup.ConstructionData(
                submitAction,
                descriptionText,
                earnedMoney,
                earnedGlory,
                earningsText,
                true
            );

            return _afterTimeWarpPopupFactory.Create(
                AfterTimeWarpPopup.ConstructionOption.Town.ToString(),
                invokeData
            );
        }

        /// <summary>
        /// This is the region counterpart of CreateTownTimeWarpPopup. It uses
        /// InventoryItemType.RegionTimeWarp, sets the final flag to true and uses the Region id on
        /// the same factory.
        /// </summary>
        public PopupViewModel CreateRegionTimeWarpPopup(
            ManagerUseData useData,
            Action submitAction, 
            double diamondCosts,
            double earnedMoney,
            double earnedGlory,
            float durationInHours,
            string descriptionText,
            string earningsText) 
        {
            var invokeData = new TimeWarpPopup.ConstructionData(
                InventoryItemType.RegionTimeWarp,
                useData,
                submitAction,
                diamondCosts,
                descriptionText,
                earnedMoney,
                earnedGlory,
                durationInHours,
                earningsText,
                true
            );

            return _startTownTimeWarpPopupFactory.Create(
                TimeWarpPopup.ConstructionOption.Region.ToString(),
                invokeData
            );
        }

        /// <summary>
        /// This is the region counterpart of CreateTownAfterTimeWarpPopup. Only the final flag,
        /// false here, and the Region id differ.
        /// </summary>
        public PopupViewModel CreateRegionAfterTimeWarpPopup(
            Action submitAction,
            double earnedMoney,
            double earnedGlory,
            string descriptionText,
            string earningsText)
        {
            var invokeData = new AfterTimeWarpPopup.ConstructionData(
                submitAction,
                descriptionText,
                earnedMoney,
                earnedGlory,
                earningsText,
                false
            );

            return _afterTimeWarpPopupFactory.Create(
                AfterTimeWarpPopup.ConstructionOption.Region.ToString(),
                invokeData
            );
        }

        /// <summary>
        /// The simulation result comes from MaximizeEfficiencyService and is passed through
        /// unchanged for the popup to use. The factory takes no id because only one prefab is bound
        /// for it.
        /// </summary>
        public PopupViewModel CreateMultiBuildPopup(
            ManagerUseData useData,
            Action submitAction,
            MaximizeEfficiencyService.SimulationResult simulationResult) {

            var invokeData = new TownMultiBuildPopupViewModel.ConstructionData(
                useData,
                submitAction,
                simulationResult  
            );

            return _multiBildPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// Both unlock popups share one factory and one data type. They differ only in the option
        /// name used as the id, here UnlockMultiBuild.
        /// </summary>
        public PopupViewModel CreateUnlockMultiBuildPopup(Action submitAction, double diamondCosts) {
            UnlockManagerPopup.ConstructionData invokeData = new UnlockManagerPopup.ConstructionData(submitAction, diamondCosts);
            return _unlockManagerPopupFactory.Create(UnlockManagerPopup.ConstructionOption.UnlockMultiBuild.ToString(), invokeData);
        }

        /// <summary>
        /// The simulation result comes from DistributeWorkersService. Note that submitAction comes
        /// last here, unlike in the other manager popups.
        /// </summary>
        public PopupViewModel CreateDistributeWorkersPopup(
            ManagerUseData useData, 
            DistributeWorkersService.SimulationResult simulationResult,
            Action submitAction
        ) {

            var invokeData = new DistributeWorkersOfTownPopupViewModel.ConstructionData(
                useData, 
                simulationResult,
                submitAction
            );

            return _distributeWorkersPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// Bundles the manager use data, the submit callback and the WorkerManagerData into one
        /// ConstructionData for the single-prefab factory.
        /// </summary>
        public PopupViewModel CreateUseWorkerManagerPopup(ManagerUseData useData, Action submitAction, WorkerManagerData data)
        {
            var invokeData = new UseWorkerManagerPopup.ConstructionData(
                useData, 
                submitAction,
                data
            );

            return _useWorkerManagerPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// This uses the same factory and data as CreateUnlockMultiBuildPopup, with the
        /// UnlockDistributeWorkers id.
        /// </summary>
        public PopupViewModel CreateUnlockDistributeWorkersPopup(Action submitAction, double diamondCosts) {
            UnlockManagerPopup.ConstructionData invokeData = new UnlockManagerPopup.ConstructionData(submitAction, diamondCosts);
            return _unlockManagerPopupFactory.Create(UnlockManagerPopup.ConstructionOption.UnlockDistributeWorkers.ToString(), invokeData);
        }

        /// <summary>
        /// The diamond cost and the worker count are both passed as doubles, unchanged, into the
        /// construction data.
        /// </summary>
        public PopupViewModel CreateRetrieveAllWorkersOfTownPopup(
            ManagerUseData useData, Action submitAction, double diamondCosts, double workersToRetrain) {

            var invokeData = new RetrieveAllWorkersOfTownPopupViewModel.ConstructionData(
                useData, 
                submitAction, 
                diamondCosts, 
                workersToRetrain
            );

            return _retrieveAllWorkersOfTownPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// The usingInTown flag is passed as given; this method does not branch on it.
        /// </summary>
        public PopupViewModel CreateUseEventfulDaysPopup(ManagerUseData useData, Action submitAction, double diamondCosts, 
            string descriptionText, bool usingInTown) {

            var invokeData = new UseEventfulDaysPopup.ConstructionData(
                useData, 
                submitAction, 
                diamondCosts, 
                descriptionText, 
                usingInTown
            );

            return _useEventfulDaysPopupFactory.Create(invokeData);
        }

        /// <summary>
        /// This method and several below wrap a single TownData in their popup's ConstructionData
        /// and hand it to a factory bound to one prefab.
        /// </summary>
        public PopupViewModel CreateBuildTownPopup(TownData townData) {
            return _buildTownPopupFactory.Create(new BuildTownPopupViewModel.ConstructionData(townData));
        }

        /// <summary>
        /// The exit popup's factory is bound without parameters, so Create is called with no
        /// arguments.
        /// </summary>
        public PopupViewModel CreateExitGamePopup() {
            return _exitGamePopupFactory.Create();
        }

        public PopupViewModel CreateReduceBuildTimePopup(TownData townData) {
            return _reduceBuildTimePopupFactory.Create(new ReduceBuildTimePopupViewModel.ConstructionData(townData));
        }

        /// <summary>
        /// The finish callback is stored in the construction data together with the blueprint. This
        /// method does not invoke it.
        /// </summary>
        public PopupViewModel CreateFinishBlueprintAssemblyPopup(BluePrint bluePrint, Action<BluePrint> finishAction) {
            return finishBlueprintAssemblyPopupFactory.Create(new FinishBlueprintAssemblyPopup.ConstructionData(bluePrint, finishAction));
        }

        public PopupViewModel CreateLevelUpPopup(TownData townData) {
            return _levelUpPopupFactory.Create(new LevelUpPopupViewModel.ConstructionData(townData));
        }

        public PopupViewModel CreateOfflineTimePopup(TownData townData) {
            return _offlineTimePopupFactory.Create(new OfflineTimePopupViewModel.ConstructionData(townData));
        }

        /// <summary>
        /// The bonus is passed through its ITimedBonus interface, so any implementation of that
        /// interface can be shown.
        /// </summary>
        public PopupViewModel CreateVideoAdBonusPopup(ITimedBonus bonus) {
            return _videoAdBonusPopupFactory.Create(new VideoAdBonusPopup.ConstructionData(bonus));
        }

        public PopupViewModel CreateBuyTownBuildingMaterialPopup(TownData townData) {
            return _buyTownBuildingMaterialPopupFactory.Create(new BuyTownBuildingMaterialPopup.ConstructionData(townData));
        }

        public PopupViewModel CreateAddBossTownTimePopup(BossTownData bossTownData) {
            return _addBossTownTimePopupFactory.Create(new AddBossTownTimePopup.ConstructionData(bossTownData));
        }

        /// <summary>
        /// This factory's parameter type is WorkerManagerData itself, as bound in PopupInstaller,
        /// so no ConstructionData wrapper is built.
        /// </summary>
        public PopupViewModel CreateWorkerManagerAlreadyInUsePopup(WorkerManagerData workerManagerData) {
            return _workerManagerAlreadyInUsePopupFactory.Create(workerManagerData);
        }
    }
}
