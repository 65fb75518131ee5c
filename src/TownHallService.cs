using Teldator.Config;
using Zenject;

/// <summary>
/// Unlocks the town hall once the town's level reaches the unlock level that config gives for its
/// region and town; once unlocked it stays unlocked.
/// </summary>
public class TownHallService
{
    ConfigService _configService;

    public TownHallService(ConfigService configService)
    {
        _configService = configService;
    }

    public void CheckTownHallUnlocked(ElleLin.TownData townData)
    {
        if (townData.TownHallUnlocked)
        {
            return;
        }
        // With an unlock level of 3, levels 0 to 2 leave it locked and level 3 unlocks it.
        townData.TownHallUnlocked = _configService.TownTemplateTownHallUnlockLevel(townData.DataParent.RegionID.ToString(), townData.LocationID) <= townData.Level;
    }
}
