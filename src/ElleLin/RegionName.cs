namespace ElleLin
{
    /// <summary>
    /// Regions of the kingdom; the int value is the saved region id, and None (0) means no region.
    /// </summary>
    public enum RegionName
    {
        None = 0,
        GrasRegion = 1,
    }
}
