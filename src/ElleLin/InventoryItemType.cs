namespace ElleLin
{
    /// <summary>
    /// Inventory items. Item ids are saved as int; the name is the item's template, blockable and
    /// screen position key.
    /// </summary>
    public enum InventoryItemType
    {
        Unset = 0,
        RetrainWorkers = 1,
        TownTimeWarp = 2,
        RegionTimeWarp = 3,
        EventfulDays = 4,
    }
}
