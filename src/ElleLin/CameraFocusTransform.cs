using DG.Tweening;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Represents a position which the camera can focus using a transform
    /// </summary>
    public class CameraFocusTransform : CameraFocusPoint
    {
        /// <summary>
        /// The position is read at focus time, so a moving transform is followed to its latest
        /// position.
        /// </summary>
        [SerializeField]
        private Transform _targetTransform;

        /// <summary>
        /// Normalized zoom target, kept between 0 and 1 by the inspector.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float _zoomPosition = 0.5f;

        /// <summary>
        /// Handles the scrolling and zoom using the trascform
        /// </summary>
        /// <param name="parameters"></param>
        public override void Focus(CameraFocusParameter parameters)
        {
            _cameraHandler.MoveTo(_targetTransform.position, parameters.ScrollTime, parameters.ScrollEaseMode);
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
