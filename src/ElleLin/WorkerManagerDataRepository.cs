/*
 * Loads and saves the dictionary of worker manager data through the remote save-load service under
 * WorkerManagerData's save key.
 */
using ElleLin.Backend;
using CalraNex;
using System.Collections.Generic;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Repository of all workerManagerdata instances.
    /// </summary>
    public class WorkerManagerDataRepository : GenericDataRepository<Dictionary<string, WorkerManagerData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public WorkerManagerDataRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, WorkerManagerData>>(WorkerManagerData.SerializationKey);

            // Nothing saved yet yields an empty dictionary, so the data is not null after loading.
            if(_data == null)
            {
                _data = new Dictionary<string, WorkerManagerData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set(_data, WorkerManagerData.SerializationKey);
        }
    }
}
