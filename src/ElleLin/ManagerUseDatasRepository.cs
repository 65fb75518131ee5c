/*
 * Loads and saves the daily use counts as one dictionary through RemoteSaveLoadService under
 * ManagerUseData.SerializationKey; callers such as ProductionBonusService read and add entries in
 * Data between the two.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// Daily use counts keyed by the name of the UsageType or InventoryItemType used.
    /// </summary>
    public class ManagerUseDatasRepository : GenericDataRepository<Dictionary<string, ManagerUseData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public ManagerUseDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, ManagerUseData>>(ManagerUseData.SerializationKey);

            // With nothing stored yet, the data becomes an empty dictionary, so callers can look
            // up and add entries without checking for null.
            if (_data == null)
            {
                _data = new Dictionary<string, ManagerUseData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, ManagerUseData>>(_data, ManagerUseData.SerializationKey);
        }
    }
}
