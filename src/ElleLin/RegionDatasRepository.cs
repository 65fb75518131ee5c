/*
 * Loads region data keyed by numeric region ID. When a save exists, each region gets a copy of its
 * towns from TownDatasRepository, so that repository must be loaded first.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class RegionDatasRepository : GenericDataRepository<Dictionary<int, RegionData>>
    {
        private RemoteSaveLoadService _saveLoadService;
        private TownDatasRepository _townDatasRepository;

        public RegionDatasRepository(RemoteSaveLoadService saveLoadService, TownDatasRepository townDatasRepository)
        {
            _saveLoadService = saveLoadService;
            _townDatasRepository = townDatasRepository;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<int, RegionData>>(RegionData.SerializationKey);

            if (_data == null)
            {
                _data = new Dictionary<int, RegionData>();
            }
            else
            {
                initDatas();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<int, RegionData>>(_data, RegionData.SerializationKey);
        }

        /// <summary>
        /// Each region's towns are looked up by the name of its RegionName enum member, and the
        /// indexer throws if TownDatasRepository has no key with that name. The copy means adding
        /// or removing towns here leaves the town repository's map unchanged, but the TownData
        /// objects are shared.
        /// </summary>
        private void initDatas()
        {
            foreach (var regionData in Data.Values)
            {
                var regionName = ((RegionName)regionData.RegionID).ToString();
                regionData.Towns = new Dictionary<string, ElleLin.TownData>(_townDatasRepository.Data[regionName]);
            }
        }
    }
}
