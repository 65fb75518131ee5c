namespace ElleLin
{
    /// <summary>
    /// Scenes loaded by name; each member's name is the scene's name.
    /// </summary>
    public enum GeneralSceneName
    {
        MainRegion = 0,
        RegionView = 1,
        TownView = 2,
        Restart = 3,
    }
}
