namespace ElleLin
{
    /// <summary>
    /// Blockable IDs of the region view; BlockableService keys them by the member's name.
    /// </summary>
    public enum RegionBlockableID
    {
        RegionCameraMove,
        RegionCameraZoom
    }
}
