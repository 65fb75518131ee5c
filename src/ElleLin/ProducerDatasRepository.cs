/*
 * Stores producer data per town and per producer type as a two-level dictionary, loaded from and
 * saved to the remote save-load service under one key.
 */
using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class ProducerDatasRepository : GenericDataRepository<Dictionary<string, Dictionary<int, ProducerData>>>
    {
        private RemoteSaveLoadService _saveLoadService;

        public ProducerDatasRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<Dictionary<string, Dictionary<int, ProducerData>>>(ProducerData.SerializationKey);

            // With no stored value the map starts empty, and AddProducerData can still create town
            // entries in it.
            if (_data == null)
            {
                _data = new Dictionary<string, Dictionary<int, ProducerData>>();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<Dictionary<string, Dictionary<int, ProducerData>>>(_data, ProducerData.SerializationKey);
        }

        /// <summary>
        /// Creates the town's inner dictionary on first use, so callers need not register the town
        /// first.
        /// </summary>
        internal void AddProducerData(string townID, ProducerType producerType, ProducerData result)
        {
            Dictionary<int, ElleLin.ProducerData> collectionOfResults;

            if(!Data.TryGetValue(townID, out collectionOfResults))
            {
                collectionOfResults = new Dictionary<int, ElleLin.ProducerData>();
                Data[townID] = collectionOfResults;
            }

            // The enum value becomes the int key, so adding the same producer type again for a
            // town replaces the earlier result.
            collectionOfResults[(int)producerType] = result;
        }
    }
}
