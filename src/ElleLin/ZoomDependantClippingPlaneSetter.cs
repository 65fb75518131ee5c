/*
 * Each LateUpdate, scales the camera's near and far clip planes with its height. The Y position is
 * clamped to a range and turned into a 0 to 1 factor, which interpolates each plane between its
 * own minimum and maximum.
 */
using UnityEngine;

namespace ElleLin
{
    public class ZoomDependantClippingPlaneSetter : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;
        [SerializeField] 
        private Vector2 _cameraYPositionRange = new Vector2(20, 100);
        [SerializeField] 
        private Vector2 _cameraNearClippingPlaneRange = new Vector2(30, 400);
        [SerializeField] 
        private Vector2 _cameraFarClippingPlaneRange = new Vector2(150, 500);
        
        private void LateUpdate()
        {
            var cameraYPosition = Mathf.Clamp(_camera.transform.position.y, _cameraYPositionRange.x, _cameraYPositionRange.y);
            // With the defaults, y = 60 gives (60 - 20) / 80 = 0.5, so near becomes 215 and far
            // becomes 325.
            var cameraPositionFactor = (cameraYPosition - _cameraYPositionRange.x) / (_cameraYPositionRange.y - _cameraYPositionRange.x);
            _camera.nearClipPlane = Mathf.Lerp(_cameraNearClippingPlaneRange.x, _cameraNearClippingPlaneRange.y, cameraPositionFactor);
            _camera.farClipPlane = Mathf.Lerp(_cameraFarClippingPlaneRange.x, _cameraFarClippingPlaneRange.y, cameraPositionFactor);
        }
    }
}
