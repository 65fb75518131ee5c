namespace ElleLin
{
    /// <summary>
    /// Layout scenes holding a town's buildings; each member's name is the scene's name.
    /// </summary>
    public enum TownContentSceneName
    {
        GrasSettingTownLayout = 0,
        GrasSettingTown2Layout = 1,
        GrasSettingBoss1Layout = 2,
    }
}
