using DG.Tweening;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Very Similar to CameraFocusTransform, but uses a worldPosition
    /// </summary>
    public class CameraFocusWorldPosition : CameraFocusPoint
    {
        /// <summary>
        /// Fixed world point, set in the inspector.
        /// </summary>
        [SerializeField]
        private Vector3 _worldFocusPoint;
        
        /// <summary>
        /// Normalized zoom target, kept between 0 and 1 by the inspector.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float _zoomPosition = 0.5f;

        /// <summary>
        /// Handles the scrolling and zoom using the world position
        /// </summary>
        /// <param name="parameters"></param>
        public override void Focus(CameraFocusParameter parameters)
        {
            _cameraHandler.MoveTo(_worldFocusPoint, parameters.ScrollTime, parameters.ScrollEaseMode);
            _cameraHandler.ZoomTo(_zoomPosition, parameters.ZoomTime, parameters.ZoomEaseMode);
        }

        /// <summary>
        /// Gets the FocusPointID
        /// </summary>
        /// <returns></returns>
        protected override string GetFocusPointID()
        {
            // Uses the enum name as the registry key.
            return _iD.ToString();
        }
    }
}
