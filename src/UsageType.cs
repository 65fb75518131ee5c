/// <summary>
/// Manager and power-up uses that the VIP level limits per day; the name is the ManagerUseData key.
/// </summary>
public enum UsageType
{
    Distribute = 0,
    Maximize = 1,
    RetrainWorkers = 2,
    TownTimeWarp = 3,
    RegionTimeWarp = 4,
    EventfulDays = 5,
}
