namespace ElleLin
{
    /// <summary>
    /// IDs of the camera focus points; the name is the key in CameraFocusPointsData. The build
    /// mill tutorial zooms to the Mill point.
    /// </summary>
    public enum CameraFocusPointID
    {
        Mill
    }
}
