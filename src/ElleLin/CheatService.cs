/*
 * Gathers debug actions over the game's currency, unlock, tutorial, inventory, boss town,
 * blueprint and producer services behind one injected object, which keyboard and button handlers
 * call. Zenject supplies every dependency through Construct, where the loaded scenes data is also
 * read once from the kingdom repository and kept in a field. Most town actions return without
 * effect when no current town is loaded, while building material and time warps need a current
 * region instead. Settings carries the enable flag and the per-call amounts.
 */
using Teldator.Config;
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CheatService
    {
        Settings _settings;
        KingdomDataRepository _dataRepository;
        LoadedScenesData _loadedScenesData;
        SoftCurrencyService _softCurrencyService;
        HardCurrencyService _hardCurrencyService;
        BlockableService _blockableService;
        TutorialService _tutorialService;
        InventoryService _inventoryService;
        ManagerUseDatasRepository _useDataRepository;
        VIPService _vipService;
        TimeWarpService _timeWarpService;
        BossTownDataRepository _bossTownDataRepository;
        TownTemplateRepository _townTemplateRepository;
        ConfigService _configService;
        BluePrintService _blueprintService;
        BluePrintDropService _blueprintDropService;
        ProducerUpgradeService _producerUpgradeService;

        public bool CheatsEnabled => _settings.CheatsEnabled;

        [Inject]
        public void Construct(
            SoftCurrencyService softCurrencyService,
            KingdomDataRepository dataRepository,
            BlockableService blockableService,
            HardCurrencyService hardCurrencyService,
            TutorialService tutorialService,
            CheatService.Settings settings,
            InventoryService inventoryService,
            ManagerUseDatasRepository useDataRepository,
            VIPService vipService,
            TimeWarpService timeWarpService,
            TownTemplateRepository townTemplateRepository,
            BossTownDataRepository bossTownDataRepository,
            ConfigService configService,
            BluePrintService blueprintService,
            BluePrintDropService blueprintDropService,
            ProducerUpgradeService producerUpgradeService
            )
        {
            _dataRepository = dataRepository;
            // Taken here once, so the repository's Data must already exist when the container
            // builds this service.
            _loadedScenesData = dataRepository.Data.LoadedScenesData;
            _softCurrencyService = softCurrencyService;
            _hardCurrencyService = hardCurrencyService;
            _blockableService = blockableService;
            _tutorialService = tutorialService;
            _settings = settings;
            _inventoryService = inventoryService;
            _useDataRepository = useDataRepository;
            _vipService = vipService;
            _timeWarpService = timeWarpService;
            _townTemplateRepository = townTemplateRepository;
            _bossTownDataRepository = bossTownDataRepository;
            _configService = configService;
            _blueprintService = blueprintService;
            _blueprintDropService = blueprintDropService;
            _producerUpgradeService = producerUpgradeService;
        }

        #region Money and Workers
        /// <summary>
        /// Money goes through the soft currency service rather than being written on the town; a
        /// null current town makes this a no-op.
        /// </summary>
        public void AddMoneyToCurrentTown(double amount)
        {
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            _softCurrencyService.AddCurrency(_loadedScenesData.CurrentTown, SoftCurrency.Money, amount);
        }

        public void AddLevelToCurrentTown()
        {
            // Like the other town actions, this one does nothing when no town is loaded.
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            // Tops glory up to one past the value the config returns for the town's current level:
            // with 400 glory and a returned 1000, it adds 1000 - 400 + 1 = 601, giving 1001.
            double currentGlory = _loadedScenesData.CurrentTown.GetCurrency(SoftCurrency.Glory);
            double gloryRequiredForNextLevel = _configService.TownLayoutGloryToLevel(_loadedScenesData.CurrentTown,
                _loadedScenesData.CurrentTown.Level) - currentGlory;
            _softCurrencyService.AddCurrency(_loadedScenesData.CurrentTown, SoftCurrency.Glory, gloryRequiredForNextLevel + 1);
        }

        public void AddWorkersToCurrentTown()
        {
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            // The worker amount per call comes from Settings, 10 by default.
            _softCurrencyService.AddCurrency(_loadedScenesData.CurrentTown, SoftCurrency.Worker, _settings.WorkersPerTick);
        }
        #endregion

        public void UnlockAllBlockables()
        {
            // Both unlock methods pass false as the first argument and differ only in the second:
            // false here, true in the variant below.
            _blockableService.ToggleBlockOfEverything(false, false);
        }

        public void UnlockAllBlockablesExceptDefaultUnblocks()
        {
            _blockableService.ToggleBlockOfEverything(false, true);
        }

        public void SolveTutorial()
        {
            _tutorialService.SolveTutorials();
        }

        public void BlockAll()
        {
            // Only the first argument is passed, so the second takes the method's default.
            _blockableService.ToggleBlockOfEverything(true);
        }

        public void AddBuildingMaterial()
        {
            // Needs a loaded region, not a town; the material is added to the kingdom-wide
            // TownBuildCurrencyAmount by the configured step, 10 by default.
            if (_loadedScenesData.CurrentRegion == null)
            {
                return;
            }

            _dataRepository.Data.TownBuildCurrencyAmount += _settings.BuildingMaterialPerClick;
        }

        public void AddInventoryItems()
        {
            // Enum.GetValues yields every defined item type, so each type's amount rises by
            // exactly one per call.
            foreach (InventoryItemType itemType in Enum.GetValues(typeof(InventoryItemType)))
            {
                _inventoryService.GetDataOf(itemType).Amount++;
            }
        }

        public void ResetUses()
        {
            // Only the Uses value of each entry is written; the key set itself is not changed.
            foreach (string key in _useDataRepository.Data.Keys)
            {
                _useDataRepository.Data[key].Uses = 0;
            }
        }

        public void AddVIPPoints(int points)
        {
            _vipService.Points += points;
        }

        public void RemoveAllVIPPoints()
        {
            _vipService.Points = 0;
        }

        public void TimeWarpRegionFor(float seconds)
        {
            if (_loadedScenesData.CurrentRegion == null)
            {
                return;
            }

            RegionData regionData = _loadedScenesData.CurrentRegion;

            // For every town in the current region, money and glory each grow by the amount the
            // time warp service computes for that town over the given seconds; other currencies
            // are untouched.
            foreach (var townData in regionData.GetTownDatas())
            {
                _softCurrencyService.AddCurrency(
                townData,
                SoftCurrency.Money,
                _timeWarpService.CalculateCurrency(SoftCurrency.Money, townData, seconds));
                _softCurrencyService.AddCurrency(
                townData,
                SoftCurrency.Glory,
                _timeWarpService.CalculateCurrency(SoftCurrency.Glory, townData, seconds));
            }
        }

        public void UnlockManagerForCurrentTown()
        {
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            // The three unlock flags are written directly on the town data, not through a service.
            _loadedScenesData.CurrentTown.DistributeWorkersUnlocked = true;
            _loadedScenesData.CurrentTown.MultiBuildUnlocked = true;
            _loadedScenesData.CurrentTown.TownHallUnlocked = true;
        }

        public void ResetBossTownTimerOfCurrentTown()
        {
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            // The boss town type comes from the template of the town's location; a template
            // reporting None has no boss data, and the town is left alone.
            TownTemplate townTemplate = _townTemplateRepository.GetTemplateOfLocation(_loadedScenesData.CurrentTown.LocationID);

            if (townTemplate.BossTownType == BossTownType.None)
            {
                return;
            }

            BossTownData bossTownData = _bossTownDataRepository.Data.GetBossTownData(townTemplate.BossTownType);
            // Resetting means stamping the reset time with the synced clock's current time.
            bossTownData.TimeOfReset = TimeSyncService.Instance.Now;
        }

        public void ResetBossTownRewards()
        {
            foreach (BossTownData bossTownData in _bossTownDataRepository.Data.Data)
            {
                bossTownData.RewardClaimedOfLevel.Clear();
                bossTownData.NextSettingUnlocked = false;
                // The infinite reward condition goes back to the configured minimum level for this
                // boss town's type.
                bossTownData.CurrentInfinitRewardLevelCondition = _configService.BossTownInfiniteRewardMinLevel(bossTownData.BossTownType);
            }
        }

        public void UnlockNextSetting()
        {
            // Unlocks at most one setting per call: the first boss town, in enumeration order,
            // whose flag is still false; when all are set, nothing changes.
            foreach (BossTownData data in _bossTownDataRepository.Data.Data)
            {
                if(data.NextSettingUnlocked)
                {
                    continue;
                }

                data.NextSettingUnlocked = true;
                break;
            }
        }

        internal void AddDiamonds(double amount)
        {
            _hardCurrencyService.AddHardCurrency(amount);
        }

        internal void RemoveCurrenciesExeptGloryAndBuildingmaterial()
        {
            // The whole hard currency stock is requested before the town check, so diamonds are
            // removed even when no town is loaded; Money and Workers are then requested in their
            // current amounts.
            _hardCurrencyService.RequestHardCurrency(_dataRepository.Data.HardCurrencyStock);

            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            _softCurrencyService.RequestCurrency(_loadedScenesData.CurrentTown, SoftCurrency.Money, _loadedScenesData.CurrentTown.GetCurrency(SoftCurrency.Money));
            _softCurrencyService.RequestCurrency(_loadedScenesData.CurrentTown, SoftCurrency.Worker, _loadedScenesData.CurrentTown.GetCurrency(SoftCurrency.Worker));
        }

        public void AddBlueprint()
        {
            // A null result means no new blueprint is left to drop, which is logged as an error.
            var blueprintToDrop = _blueprintDropService.RandomNewWeighted;
            if (blueprintToDrop == null)
            {
                Debug.LogError("No more blueprints");
                return;
            }
            _blueprintService.Grant(blueprintToDrop);
        }

        public void AddBlueprints()
        {
            // Ten independent drops; once the pool is empty, each remaining attempt logs the error
            // again.
            for (int i = 0; i < 10; i++)
            {
                AddBlueprint();
            }
        }

        public void AddLevelToSelectedProducer(int levelsToAdd)
        {
            if (_loadedScenesData.CurrentTown == null)
            {
                return;
            }

            var selectedObject = _loadedScenesData.CurrentTown.ObjectSelectionData.SelectedObject;

            // Only a selected producer view model gets levels; no selection, or any other kind of
            // object, returns early.
            if (selectedObject is null || !(selectedObject is ProducerViewModel))
            {
                return;
            }

            ProducerData producerData = ((ProducerViewModel)selectedObject).Data;
            _producerUpgradeService.MultipleOutputUpgradesForProducer(producerData, levelsToAdd);
        }

        /// <summary>
        /// Serializable, so Unity can show and save these fields.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public bool CheatsEnabled;
            public double BuildingMaterialPerClick = 10;
            public double WorkersPerTick = 10;
        }
    }
}
