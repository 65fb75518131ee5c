using System.Collections.Generic;

namespace ElleLin
{
    /// <summary>
    /// Holds Data Needed for the CameraFocusPoint(s)
    /// </summary>
    public class CameraFocusPointsData
    {
        /// <summary>
        /// Holds the CameraFocusable based on an ID
        /// </summary>
        private Dictionary<string, ICameraFocusable> _cameraFocusableDictionary = new Dictionary<string, ICameraFocusable>();

        /// <summary>
        /// The live dictionary instance is returned, so callers add and remove entries in it
        /// directly.
        /// </summary>
        public Dictionary<string, ICameraFocusable> CameraFocusableDictionary
        {
            get
            {
                return _cameraFocusableDictionary;
            }
        }
    }
}
