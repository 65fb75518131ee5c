/*
 * Builds lists of inventory slot items for the town hall, worker buildings and the shop. Each
 * private helper gets the use action, and where one exists the use condition, from a feature
 * service. It takes the shared item data from InventoryService and passes both to the
 * InventoryItem factory with the construction option's name as the string argument. Town lists
 * bind actions to the given town, while shop items pass null for the town and bind the region time
 * warp to the region.
 */
using System.Collections.Generic;

namespace ElleLin
{
    public class InventoryItemCreationService
    {
        private RetrainWorkers _retrainWorkers;
        private TimeWarpService _timeWarpService;
        private TimeWarpProcessService _timeWarpProcessService;
        private EventfulDaysItemService _eventfulDaysItemService;
        private InventoryService _inventoryService;
        private InventoryItem.Factory _inventoryItemFactory;

        public InventoryItemCreationService(RetrainWorkers retrainWorkers, TimeWarpService timeWarpService, EventfulDaysItemService eventfulDaysItemService, InventoryService inventoryServcie, InventoryItem.Factory inventoryItemFactory, TimeWarpProcessService timeWarpProcessService)
        {
            _retrainWorkers = retrainWorkers;
            _timeWarpService = timeWarpService;
            _eventfulDaysItemService = eventfulDaysItemService;
            _inventoryService = inventoryServcie;
            _inventoryItemFactory = inventoryItemFactory;
            _timeWarpProcessService = timeWarpProcessService;
        }

        public List<IInventoryItem> CreateTownHallItems(TownData town)
        {
            // Three items, in this order: retrain workers, town time warp, eventful days.
            var townHallInventoryItems = new List<IInventoryItem>
            {
                createRetrainWorkersItem(town, InventoryItem.ConstructionOptions.TownBuildingItem),
                createTownTimeWarpItem(town, InventoryItem.ConstructionOptions.TownBuildingItem),
                createEventfulDaysItem(InventoryItem.ConstructionOptions.TownBuildingItem, true)
            };

            return townHallInventoryItems;
        }

        /// <summary>
        /// Added a custom items list here anyway... in case we want to have different TownBuilding items in the future.
        /// </summary>
        public List<IInventoryItem> CreateWorkerBuildingItems(TownData town)
        {
            // A single retrain workers item.
            var townHallInventoryItems = new List<IInventoryItem>
            {
                createRetrainWorkersItem(town, InventoryItem.ConstructionOptions.TownBuildingItem)
            };

            return townHallInventoryItems;
        }

        public List<IInventoryItem> CreateShopItems(RegionData region)
        {
            // Four items; the town-based actions and conditions receive null instead of a town.
            var shopInventoryItems = new List<IInventoryItem>
            {
                createRetrainWorkersItem(null, InventoryItem.ConstructionOptions.ShopItem),
                createTownTimeWarpItem(null, InventoryItem.ConstructionOptions.ShopItem),
                createEventfulDaysItem(InventoryItem.ConstructionOptions.ShopItem, false),
                createRegionTimeWarpItem(region, InventoryItem.ConstructionOptions.ShopItem)
            };

            return shopInventoryItems;
        }

        private IInventoryItem createRetrainWorkersItem(TownData town, InventoryItem.ConstructionOptions type)
        {
            // This overload requires a non-null use condition, so a null one from
            // CreateUseCondition would throw ArgumentNullException here.
            var constructData = new InventoryItem.ConstructionData(_retrainWorkers.CreateInventoryItemAction(town),
                _inventoryService.GetDataOf(InventoryItemType.RetrainWorkers), _retrainWorkers.CreateUseCondition(town));
            var item = _inventoryItemFactory.Create(type.ToString(), constructData);

            return item;
        }

        private IInventoryItem createTownTimeWarpItem(TownData town, InventoryItem.ConstructionOptions type)
        {
            // The duration is divided by 3600 into hours, so 5400 becomes 1.5f. It becomes the
            // first format argument of the item's description.
            var hoursAmount = _timeWarpService.GetTownTimeWarpDuration() / 3600f;
            var descriptionParams = new object[] { hoursAmount };

            var constructData = new InventoryItem.ConstructionData(_timeWarpProcessService.CreateTownTimeWarpInventoryItemAction(town),
                _inventoryService.GetDataOf(InventoryItemType.TownTimeWarp), descriptionParams, _timeWarpProcessService.CreateTownTimeWarpUseCondition(town));
            var item = _inventoryItemFactory.Create(type.ToString(), constructData);

            return item;
        }

        private IInventoryItem createRegionTimeWarpItem(RegionData region, InventoryItem.ConstructionOptions type)
        {
            var hoursAmount = _timeWarpService.GetRegionTimeWarpDuration() / 3600f;
            var descriptionParams = new object[] { hoursAmount };

            // No use condition is passed, so clicks are gated only by the in-use and blocked
            // checks in InventoryItem.
            var constructData = new InventoryItem.ConstructionData(_timeWarpProcessService.CreateRegionTimeWarpInventoryItemAction(region),
                _inventoryService.GetDataOf(InventoryItemType.RegionTimeWarp), descriptionParams);

            var item = _inventoryItemFactory.Create(type.ToString(), constructData);

            return item;
        }

        private IInventoryItem createEventfulDaysItem(InventoryItem.ConstructionOptions type, bool usingInTown)
        {
            // No description parameters and no condition; usingInTown is true for the town hall
            // list and false for the shop.
            var constructData = new InventoryItem.ConstructionData(_eventfulDaysItemService.CreateInventoryItemAction(usingInTown), 
                _inventoryService.GetDataOf(InventoryItemType.EventfulDays));
            var item = _inventoryItemFactory.Create(type.ToString(), constructData);

            return item;
        }
    }
}
