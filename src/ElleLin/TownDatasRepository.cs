/*
 * Loads towns grouped by region key and town key. When a save exists, it attaches to each town the
 * per-location pieces held by the other repositories: object selection, camera, producers, offline
 * earnings, build, level-up bonus and worker manager. Those repositories must be loaded before
 * this one, and RegionDatasRepository reads this one's towns after it loads. Saving writes the
 * whole nested dictionary under one key.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class TownDatasRepository : GenericDataRepository<Dictionary<string, Dictionary<string, TownData>>>
    {
        private RemoteSaveLoadService _saveLoadService;
        private ObjectSelectionDatasRepository _objectSelectionDatasRepository;
        private CameraSaveDatasRepository _cameraSaveDatasRepository;
        private ProducerDatasRepository _producerDatasRepository;
        private OfflineTimeDatasRepository _offlineTimeDatasRepository;
        private TownBuildDatasRepository _townBuildDatasRepository;
        private TownLevelUpBonusDatasRepository _townLevelUpBonusDatasRepository;
        private WorkerManagerDataRepository _workerManagerDataRepository;

        public TownDatasRepository(RemoteSaveLoadService saveLoadService, 
                                    ObjectSelectionDatasRepository objectSelectionDatasRepository,
                                    CameraSaveDatasRepository cameraSaveDatasRepository,
                                    ProducerDatasRepository producerDatasRepository,
                                    OfflineTimeDatasRepository offlineTimeDatasRepository,
                                    TownBuildDatasRepository townBuildDatasRepository,
                                    TownLevelUpBonusDatasRepository townLevelUpBonusDatasRepository,
                                    WorkerManagerDataRepository workerManagerDataRepository)
        {
            _saveLoadService = saveLoadService;
            _objectSelectionDatasRepository = objectSelectionDatasRepository;
            _cameraSaveDatasRepository = cameraSaveDatasRepository;
            _producerDatasRepository = producerDatasRepository;
            _offlineTimeDatasRepository = offlineTimeDatasRepository;
            _townBuildDatasRepository = townBuildDatasRepository;
            _townLevelUpBonusDatasRepository = townLevelUpBonusDatasRepository;
            _workerManagerDataRepository = workerManagerDataRepository;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, Dictionary<string, TownData>>>(TownData.SerializationKey);

            // A missing save gives an empty map and skips the wiring step, since there are no
            // towns to link.
            if (_data == null)
            {
                _data = new Dictionary<string, Dictionary<string, TownData>>();
            }
            else
            {
                initDatas();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, Dictionary<string, TownData>>>(_data, TownData.SerializationKey);
        }

        private void initDatas()
        {
            foreach (var regionData in _data.Values)
            {
                foreach (var townData in regionData.Values)
                {
                    // Each per-location lookup below uses the town's LocationID, so each of those
                    // repositories needs an entry for it or the indexer throws
                    // KeyNotFoundException.
                    var locationID = townData.LocationID;

                    // When the worker manager repository has no entry for this location, it is
                    // seeded with the town's own loaded worker manager data before the assignment
                    // below reads it back.
                    if (!_workerManagerDataRepository.Data.ContainsKey(locationID))
                    {
                        _workerManagerDataRepository.Data[locationID] = townData.WorkerManagerData;
                    }

                    townData.ObjectSelectionData = _objectSelectionDatasRepository.Data[locationID];
                    townData.CameraSaveData = _cameraSaveDatasRepository.Data[locationID];
                    // Producers get a copied dictionary, so later AddProducerData calls for this
                    // location do not show up in the town's map, and changes to the town's map do
                    // not reach the repository.
                    townData.Producers = new Dictionary<int, ElleLin.ProducerData>(_producerDatasRepository.Data[locationID]);
                    townData.OfflineTimeEarnings = _offlineTimeDatasRepository.Data[locationID];
                    townData.TownBuildData = _townBuildDatasRepository.Data[locationID];
                    townData.LevelUpBonusData = _townLevelUpBonusDatasRepository.Data[locationID];
                    townData.WorkerManagerData = _workerManagerDataRepository.Data[locationID];
                    // Gives the worker manager data a back reference to this town.
                    townData.WorkerManagerData.ParentData = townData;
                }
            }
        }

        /// <summary>
        /// Creates the region's town dictionary on first use and replaces any town with the same
        /// ID. The added town is not wired to the other repositories here.
        /// </summary>
        internal void AddTownData(string regionID, string townID, TownData result)
        {
            Dictionary<string, ElleLin.TownData> towns;

            if (!Data.TryGetValue(regionID, out towns))
            {
                towns = new Dictionary<string, ElleLin.TownData>();
                Data[regionID] = towns;
            }

            towns[townID] = result;
        }
    }
}
