/*
 * Registers the inventory repository, the creation service and the inventory service as shared
 * single instances. It also wires up item creation through a prefab factory that is fed by the
 * prefab collection and templates set in the inspector.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class InventoryInstaller : MonoInstaller<InventoryInstaller>
    {
        [SerializeField]
        private InventoryItems _itemPrefabs;
        [SerializeField]
        private InventoryItemTemplates _inventoryItemTemplates;

        public override void InstallBindings()
        {
            Container.Bind<InventoryDataRepository>().AsSingle();
            Container.Bind<InventoryItemCreationService>().AsSingle();
            Container.Bind<InventoryService>().AsSingle();

            // The factory's creation parameters are a string and the item's construction data,
            // which are handed on to CustomPrefabFactory.
            Container.BindFactory<string, InventoryItem.ConstructionData, InventoryItem, InventoryItem.Factory>()
                .FromFactory<CustomPrefabFactory<InventoryItem.ConstructionData, InventoryItem>>();

            // Bound as the collection type, so consumers ask for
            // IdentifiablePrefabCollection<InventoryItem> rather than the concrete asset type.
            Container.BindInstance<IdentifiablePrefabCollection<InventoryItem>>(_itemPrefabs).AsSingle();
            Container.BindInstance(_inventoryItemTemplates).AsSingle();
        }
    }
}
