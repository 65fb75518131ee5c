namespace ElleLin
{
    /// <summary>
    /// Something the camera can be moved and zoomed to; registered in CameraFocusPointsData under
    /// its CameraFocusPointID name.
    /// </summary>
    public interface ICameraFocusable
    {
        void Focus(CameraFocusParameter parameters);
    }
}
