namespace ElleLin
{
    /// <summary>
    /// Names of the town messages sent through the MessagingService; most carry the TownData.
    /// </summary>
    public enum TownEvents
    {
        TownLoading = 0,
        TownLoaded = 1,
        TownUnloading = 2,
        TownStartedBuilding = 3,
        TownFinishedBuilding = 4,
        TownLevelChanged = 5,
        CurrencyEarned = 6,
        CurrencySpent = 7,
        MaximizeEfficiencySelected = 8,
        MaximizeEfficiencyUnlocked = 9,
        UnlockManagerPopupOpen = 10,
    }
}
