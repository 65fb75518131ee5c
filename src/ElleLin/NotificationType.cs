namespace ElleLin
{
    /// <summary>
    /// Kinds of notification; each container shows the types it lists, in the order it lists them.
    /// </summary>
    public enum NotificationType
    {
        ActionEvent,
        Shop,
        Tutorial,
        LevelUp,
        VideoAdBonus,
        EventfulDays,
        BossTown,
        BossTownReward
    }
}
