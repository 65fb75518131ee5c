/*
 * Keeps the object selection data for each key and reads and writes the whole dictionary as one
 * entry in the remote save-load service, under the data type's serialization key.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class ObjectSelectionDatasRepository : GenericDataRepository<Dictionary<string, ObjectSelectionData>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public ObjectSelectionDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, ObjectSelectionData>>(ObjectSelectionData.SerializationKey);

            // When the service returns null, the repository starts empty, so Data is a real
            // dictionary after every load.
            if (_data == null)
            {
                _data = new Dictionary<string, ObjectSelectionData>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, ObjectSelectionData>>(_data, ObjectSelectionData.SerializationKey);
        }
    }
}
