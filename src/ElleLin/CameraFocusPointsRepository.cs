namespace ElleLin
{
    /// <summary>
    /// Handles CameraFocusPoints representing certain points which the camera can focus
    /// </summary>
    public class CameraFocusPointsRepository
    {
        private CameraFocusPointsData _focusPointsData;

        /// <summary>
        /// Each repository instance owns a single data object that is created once here.
        /// </summary>
        public CameraFocusPointsRepository()
        {
            _focusPointsData = new CameraFocusPointsData();
        }

        public CameraFocusPointsData FocusPointsData
        {
            get
            {
                return _focusPointsData;
            }
        }
    }
}
