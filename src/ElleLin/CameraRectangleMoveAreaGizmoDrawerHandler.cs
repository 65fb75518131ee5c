/*
 * Draws the outline of the camera move area as four blue debug lines whenever Unity draws gizmos,
 * using the injected rectangular area's center and its up and right vectors.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CameraRectangleMoveAreaGizmoDrawerHandler : MonoBehaviour
    {

        private CameraRectangularMoveArea _area;

        [Inject]
        private void Construct(CameraRectangularMoveArea area)
        {
            _area = area;
        }

        private void OnDrawGizmos()
        {
            DrawCameraArea();
        }

        public void DrawCameraArea()
        {
            // The up and right vectors act as half-extents: the corners are center ± up ± right,
            // and the lines run 1-2-4-3-1 around the rectangle.
            Vector3 point1 = _area.Center + _area.AreaUpVector - _area.AreaRightVector;
            Vector3 point2 = _area.Center + _area.AreaUpVector + _area.AreaRightVector;

            Vector3 point3 = _area.Center - _area.AreaUpVector - _area.AreaRightVector;
            Vector3 point4 = _area.Center - _area.AreaUpVector + _area.AreaRightVector;

            Debug.DrawLine(point1, point2, Color.blue);
            Debug.DrawLine(point2, point4, Color.blue);
            Debug.DrawLine(point4, point3, Color.blue);
            Debug.DrawLine(point3, point1, Color.blue);
        }
    }
}
