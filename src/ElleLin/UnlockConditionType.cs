namespace ElleLin
{
    /// <summary>
    /// The features unlocked by a condition; UnlockConditionTemplates maps each to its condition
    /// asset.
    /// </summary>
    public enum UnlockConditionType
    {
        Unset = 0,
        ActionEventsCondition = 1,
        BuildMaterial = 2,
        BuildTownInstantlyButton = 3,
        DailyBonus = 4,
        KingdomMenuButton = 5,
        LevelUpBoniCondition = 6,
        ProducerFocusOnSelection = 7,
        ProductPaths = 8,
        RealyWantToBuildTownPopup = 9,
        TownScrolling = 10,
        TownZoom = 11,
        VideoAdProductionBonusNotification = 12,
    }
}
