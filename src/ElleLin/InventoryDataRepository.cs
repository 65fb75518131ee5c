/*
 * Loads the inventory from the remote save service under the inventory key on first use and
 * creates an empty inventory when nothing is stored. Saving writes it back under the same key.
 */
using CalraNex;
using ElleLin.Backend;

namespace ElleLin
{
    public class InventoryDataRepository : GenericDataRepository<InventoryData>
    {
        protected override void LoadDataSpecific()
        {
            // Data already in memory is kept, so repeated loads do not overwrite unsaved changes.
            if (_data != null)
                return;

            _data = _saveLoadService.Get<InventoryData>(InventoryData.SerializationKey);

            if (_data == null)
            {
                _data = new InventoryData();
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set(Data, InventoryData.SerializationKey);
        }

        private RemoteSaveLoadService _saveLoadService;
        
        public InventoryDataRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }
    }
}
