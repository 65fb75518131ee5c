using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// Camera position and zoom per town location id (and the kingdom's under its own key);
    /// TownDatasRepository indexes it directly, so a town with no entry throws on load.
    /// </summary>
    public class CameraSaveDatasRepository : GenericDataRepository<Dictionary<string, CameraSaveData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public CameraSaveDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, CameraSaveData>>(CameraSaveData.SerializationKey);

            if (_data == null)
            {
                _data = new Dictionary<string, CameraSaveData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, CameraSaveData>>(_data, CameraSaveData.SerializationKey);
        }
    }
}
