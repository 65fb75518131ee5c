/*
 * Loads and saves town level-up bonus data for each key as one dictionary entry in the remote
 * save-load service, using the type's serialization key.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class TownLevelUpBonusDatasRepository : GenericDataRepository<Dictionary<string, TownLevelUpBonusData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public TownLevelUpBonusDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, TownLevelUpBonusData>>(TownLevelUpBonusData.SerializationKey);

            // When the service returns null the repository starts with an empty dictionary, so
            // Data is set after every load.
            if (_data == null)
            {
                _data = new Dictionary<string, TownLevelUpBonusData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, TownLevelUpBonusData>>(_data, TownLevelUpBonusData.SerializationKey);
        }
    }
}
