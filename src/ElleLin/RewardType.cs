namespace ElleLin
{
    /// <summary>
    /// Kinds of reward that boss towns, daily bonus cards and tutorials hand out.
    /// </summary>
    public enum RewardType
    {
        Diamonds = 0,
        BuildingMaterial = 1,
        EventfulDays = 2,
        RegionTimeWarp = 3,
        TownTimeWarp = 4,
        RetrainWorkers = 5,
        AdditionalBossTownHours = 6,
        ProducerCardFragment = 7,
        PremiumTime = 8,
    }
}
