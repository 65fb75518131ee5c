namespace ElleLin
{
    /// <summary>
    /// Keys of the UI actions kept in UIActionsRepository, such as the icon animation played when
    /// a particle reaches its icon.
    /// </summary>
    public enum UIActionKey
    {
        TownMoneyAmountIconAnimation,
        TownWorkerAmountIconAnimation,
        TownDiamondsAmountIconAnimation,
        TownLevelIconAnimation,
        TownGloryIconAnimation
    }
}
