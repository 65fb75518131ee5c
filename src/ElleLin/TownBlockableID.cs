namespace ElleLin
{
    /// <summary>
    /// Blockable IDs of the town view; BlockableService keys them by the member's name.
    /// </summary>
    public enum TownBlockableID
    {
        TownCameraMove,
        TownCameraZoom,
        TownHallSelection,
        TownHallDeselection,
        WorkerBuildingSelection,
        WorkerBuildingDeselection
    }
}
