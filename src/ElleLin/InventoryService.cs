/*
 * Central access to inventory state: use data and item data per type, templates, and the currently
 * active item. Missing use data and item data entries are created and stored on first request, so
 * callers share one instance per type. The active item is stored as a type name string, and empty
 * or null means no item is active.
 */
using UnityEngine;

namespace ElleLin
{
    public class InventoryService
    {
        private ManagerUseDatasRepository _managerUseDatasRepository;
        private InventoryData _inventoryData;
        private InventoryItemTemplates _inventoryItemTemplateCollection;

        public InventoryService(ManagerUseDatasRepository managerUseDatasRepository, InventoryDataRepository inventoryDataRepository, InventoryItemTemplates inventoryItemTemplateCollection)
        {
            _managerUseDatasRepository = managerUseDatasRepository;
            _inventoryData = inventoryDataRepository.Data;
            _inventoryItemTemplateCollection = inventoryItemTemplateCollection;
        }

        public ManagerUseData GetUseDataOf(InventoryItemType itemType)
        {
            ManagerUseData managerUseData;
            // Keyed by the type's name; a new, empty ManagerUseData is stored on first access.
            if (!_managerUseDatasRepository.Data.TryGetValue(itemType.ToString(), out managerUseData))
            {
                managerUseData = new ManagerUseData();
                _managerUseDatasRepository.Data.Add(itemType.ToString(), managerUseData);
            }

            return managerUseData;
        }

        public string GetInfoTextLocalisationID(InventoryItemType itemType)
        {
            return _inventoryItemTemplateCollection.GetPrefabOf(itemType.ToString()).DescriptionTextLocaID;
        }

        public RectTransform GetBackgroundPrefabFor(InventoryItemType itemType)
        {
            // Each call creates a new copy, and the caller must parent it.
            return Object.Instantiate(_inventoryItemTemplateCollection.GetPrefabOf(itemType.ToString()).Background);
        }

        public InventoryItemData GetDataOf(InventoryItemType itemType)
        {
            // Item data is keyed by the enum's int value, unlike the name keys used for use data
            // and templates.
            var key = (int)itemType;
            InventoryItemData inventoryItemData;

            if (!_inventoryData.InventoryObjects.TryGetValue(key, out inventoryItemData))
            {
                inventoryItemData = new InventoryItemData((int)itemType);
                // Stored right away, so later calls and every InventoryItem for this type get this
                // same instance.
                _inventoryData.InventoryObjects[key] = inventoryItemData;
            }

            return inventoryItemData;
        }

        public bool IsItemCurrentlyUsed()
        {
            return !string.IsNullOrEmpty(_inventoryData.CurrentlyActiveItemID);
        }

        public void SetItemCurrentlyUsed(InventoryItemType type)
        {
            // Passing Unset stores an empty string, which has the same effect as
            // SetNoItemCurrentlyUsed.
            _inventoryData.CurrentlyActiveItemID = type != InventoryItemType.Unset ? type.ToString() : string.Empty;
        }

        public void SetNoItemCurrentlyUsed()
        {
            _inventoryData.CurrentlyActiveItemID = string.Empty;
        }
    }
}
