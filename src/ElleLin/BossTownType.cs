namespace ElleLin
{
    /// <summary>
    /// The boss towns, one per type; None (also spelled NONE, the same value) marks a town or
    /// region without a boss town.
    /// </summary>
    public enum BossTownType
    {
        None = 0,
        NONE = None,
        GrasSettingBoss = 1,
        TropicsSettingBoss = 2,
    }
}
