/*
 * Loads and saves the offline time data for each key as one dictionary entry in the remote
 * save-load service, filling the base repository's load and save hooks.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class OfflineTimeDatasRepository : GenericDataRepository<Dictionary<string, OfflineTimeData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public OfflineTimeDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, OfflineTimeData>>(OfflineTimeData.SerializationKey);

            // A null result is replaced by an empty dictionary, so Data is always a dictionary
            // after loading, even when nothing came back.
            if (_data == null)
            {
                _data = new Dictionary<string, OfflineTimeData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, OfflineTimeData>>(_data, OfflineTimeData.SerializationKey);
        }
    }
}
