/*
 * Constructs a town's data and registers it and its parts with the repositories. Create links the
 * town and its region in both directions and stores the town under the region name and location
 * ID. It then registers the per-town parts through InitTownData and sets the starting Money and
 * Worker amounts from the town template.
 */
using Teldator.Config;

namespace ElleLin
{
    public class TownDataFactory
    {
        private TownDatasRepository _townDatasRepository;
        private CameraSaveDatasRepository _cameraSaveDatasRepository;
        private ObjectSelectionDatasRepository _objectSelectedDatasRepository;
        private TownBuildDatasRepository _townBuildDatasRepository;
        private OfflineTimeDatasRepository _offlineTimeDatasRepository;
        private TownLevelUpBonusDatasRepository _townLevelUpBonusDataRepository;
        private WorkerManagerDataRepository _workerManagerDataRepository;
        private ConfigService _configService;

        public TownDataFactory(TownDatasRepository townDatasRepository,
            CameraSaveDatasRepository cameraSaveDatasRepository,
            ObjectSelectionDatasRepository objectSelectedDatasRepository,
            TownBuildDatasRepository townBuildDatasRepository, OfflineTimeDatasRepository offlineTimeDatasRepository,
            TownLevelUpBonusDatasRepository townLevelUpBonusDataRepository,
            ConfigService configService, WorkerManagerDataRepository workerManagerDataRepository)
        {
            _townDatasRepository = townDatasRepository;
            _cameraSaveDatasRepository = cameraSaveDatasRepository;
            _objectSelectedDatasRepository = objectSelectedDatasRepository;
            _townBuildDatasRepository = townBuildDatasRepository;
            _offlineTimeDatasRepository = offlineTimeDatasRepository;
            _townLevelUpBonusDataRepository = townLevelUpBonusDataRepository;
            _configService = configService;
            _workerManagerDataRepository = workerManagerDataRepository;
        }

        public TownData Create(RegionData regionData, string locationID)
        {
            var data = new TownData(locationID);
            data.DataParent = regionData;
            regionData.AddTownData(data);
            // The town repository is keyed by the region's name from the RegionName enum, while
            // the config lookups below use the numeric RegionID as a string.
            _townDatasRepository.AddTownData(((RegionName) regionData.RegionID).ToString(), locationID, data);

            InitTownData(data);
            data.SetCurrency(SoftCurrency.Money,
                _configService.TownTemplateStartMoney(regionData.RegionID.ToString(), locationID));
            data.SetCurrency(SoftCurrency.Worker,
                _configService.TownTemplateStartWorker(regionData.RegionID.ToString(), locationID));
            return data;
        }

        /// <summary>
        /// Each repository stores one part of the town under its location ID; the indexer replaces
        /// any entry already there, so repeated calls for one location keep only the latest
        /// objects.
        /// </summary>
        public void InitTownData(TownData townData)
        {
            _cameraSaveDatasRepository.Data[townData.LocationID] = townData.CameraSaveData;
            _objectSelectedDatasRepository.Data[townData.LocationID] = townData.ObjectSelectionData;
            _townBuildDatasRepository.Data[townData.LocationID] = townData.TownBuildData;
            _offlineTimeDatasRepository.Data[townData.LocationID] = townData.OfflineTimeEarnings;
            _townLevelUpBonusDataRepository.Data[townData.LocationID] = townData.LevelUpBonusData;
            _workerManagerDataRepository.Data[townData.LocationID] = townData.WorkerManagerData;
            // Gives the worker manager data a back reference to the town that owns it.
            townData.WorkerManagerData.ParentData = townData;
        }
    }
}
