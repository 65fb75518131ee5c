namespace ElleLin
{
    /// <summary>
    /// Keys of the positions kept in ScreenPositionsRepository; the key is the member's name.
    /// </summary>
    public enum ScreenPositionKey
    {
        Center,
        SinglePointerPosition,
        TownMoneyAmountIcon,
        TownWorkerAmountIcon,
        TownDiamondsAmountIcon,
        TownLevelIcon,
        TownGloryIcon,
        BuildingMaterialIcon,
        ProducerDetailsMoneyPerTickIcon,
        ProducerDetailsGloryPerTickIcon,
        TutorialPopupAdvisorHead,
        RegionTown,
        ActionEventNotification,
        BossTownNotification,
        BossTownRewardNotification,
        LevelUpNotification,
        TutorialNotification,
        VideoAdBonusNotification,
        EventfulDaysNotification
    }
}
