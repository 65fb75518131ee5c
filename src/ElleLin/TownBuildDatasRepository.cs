/*
 * Loads and saves town build data for each key as one dictionary in the remote save-load service,
 * under the type's serialization key.
 */
using ElleLin.Backend;
using Zenject;
using CalraNex;
using System.Collections.Generic;

namespace ElleLin
{
    public class TownBuildDatasRepository : GenericDataRepository<Dictionary<string, TownBuildData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public TownBuildDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            // Unlike the other repositories, a repeat load keeps the data already in memory
            // instead of reading the saved value again.
            if (_data != null)
                return;

            _data = _saveLoadService.Get<Dictionary<string, TownBuildData>>(TownBuildData.SerializationKey);

            if (_data == null)
            {
                _data = new Dictionary<string, TownBuildData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, TownBuildData>>(_data, TownBuildData.SerializationKey);
        }
    }
}
