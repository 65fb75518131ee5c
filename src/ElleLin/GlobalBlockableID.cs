namespace ElleLin
{
    /// <summary>
    /// Blockable IDs of the scene-wide menu elements; BlockableService keys them by the member's
    /// name. Unset means no block applies.
    /// </summary>
    public enum GlobalBlockableID
    {
        Unset,
        SideMenuAchievmentsMenuButton,
        SideMenuSwipe,
        ToggleSideMenuButton
    }
}
