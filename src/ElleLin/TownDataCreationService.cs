/*
 * Creates a new town and wires it into the game. TownDataFactory builds and registers the data,
 * and a town the config marks as built on start is finished immediately at level 0. InitData then
 * sets the town's level and attaches observers that keep level, kingdom level, trade values and
 * town hall state updated. It also resumes any building still in progress and broadcasts the
 * town's current state.
 */
using Teldator.Config;

namespace ElleLin
{
    public class TownDataCreationService
    {
        private TownDataFactory _factory;
        private TownLevelService _townLevelService;
        private RegionTownsService _regionTownService;
        private TradeCalculationService _tradeCalculationService;
        private CalraNex.MessagingService _messager;
        private TownHallService _townHallService;
        private ConfigService _configService;
        private KingdomDataService _kingdomDataService;

        public TownDataCreationService(TownDataFactory factory, TownLevelService townLevelService,
            TradeCalculationService tradeCalculationService, RegionTownsService regionTownService, 
            CalraNex.MessagingService messager, TownHallService townHallService,
            ConfigService configService, KingdomDataService kingdomDataService)
        {
            _factory = factory;
            _townLevelService = townLevelService;
            _tradeCalculationService = tradeCalculationService;
            _regionTownService = regionTownService;
            _messager = messager;
            _townHallService = townHallService;
            _configService = configService;
            _kingdomDataService = kingdomDataService;
        }

        public TownData Create(RegionData parent, string townLocationId)
        {
            var data = _factory.Create(parent, townLocationId);

            checkBuiltOnStart(data);

            InitData(parent, data);

            return data;
        }

        private void checkBuiltOnStart(TownData townData)
        {
            // Applies only to towns not yet built, so an already built town keeps its build data;
            // both build timestamps are set to now, so the build counts as finished at once.
            if (_configService.TownTemplateBuildOnStart(townData.DataParent.RegionID.ToString(), townData.LocationID)
                    && !townData.TownBuildData.Built)
            {
                townData.Level = 0;
                townData.TownBuildData.Built = true;
                townData.TownBuildData.ReadyToFinishBuild = true;
                townData.TownBuildData.TimeTownBuildingIsFinished = TimeSyncService.Instance.Now;
                townData.TownBuildData.TimeBuildingStarted = TimeSyncService.Instance.Now;
                townData.TownBuildData.BuildingStarted = true;
                townData.TownBuildData.EnoughCurrencyToBuild = true;
            }
        }

        public void InitData(RegionData parent, TownData data)
        {
            // DataParent must be set before addObserversTo, which reaches the kingdom through
            // DataParent.ParentData.
            data.DataParent = parent;
            _townLevelService.InitTownLevel(data);
            _townLevelService.CheckLevelUp(data);
            // The observers are attached after the first level check, so that check runs without
            // them.
            addObserversTo(data);
            // Only a build that has started but is not yet ready needs the finish check; towns
            // built on start are marked ready and skip it.
            if (data.TownBuildData.BuildingStarted && !data.TownBuildData.ReadyToFinishBuild)
                _regionTownService.StartCheckBuildingFinished(data);
            _regionTownService.CheckTownBuildingPossible(data);
            invokeEvents(data);
        }

        private void invokeEvents(TownData data)
        {
            // TownLevelChanged is always sent, while the build events follow only for flags that
            // are set, so a town built on start sends all three.
            _messager.Broadcast(TownEvents.TownLevelChanged.ToString(), data);

            if (data.TownBuildData.BuildingStarted)
                _messager.Broadcast(TownEvents.TownStartedBuilding.ToString(), data);

            if (data.TownBuildData.ReadyToFinishBuild)
                _messager.Broadcast(TownEvents.TownFinishedBuilding.ToString(), data);
        }

        private void addObserversTo(TownData data)
        {
            // Gaining glory may trigger a level-up, and each level change then recalculates
            // kingdom level, trade power, trade bonus and town hall unlock.
            data.addObserver(TownData.ObservableOptions.GloryAdded, () => { _townLevelService.CheckLevelUp(data); });
            data.addObserver(TownData.ObservableOptions.TownLevel, () => { _kingdomDataService.CalculateKingdomLevel(); });
            data.addObserver(TownData.ObservableOptions.TownLevel,
                () => { _tradeCalculationService.CalculateTradePower(data); });
            data.addObserver(TownData.ObservableOptions.TownLevel,
                () => { _tradeCalculationService.CalculateTradeBonus(data); });
            data.addObserver(TownData.ObservableOptions.TownLevel, 
                () => { _townHallService.CheckTownHallUnlocked(data); });
            // Registered on the kingdom, so any change in its town-build currency rechecks whether
            // this town can be built.
            data.DataParent.ParentData.addObserver(KingdomData.ObservableOptions.TownBuildCurrencyAmount,
                () => { _regionTownService.CheckTownBuildingPossible(data); });
        }
    }
}
