/*
 * Shows the zoom path in the scene whenever Unity draws gizmos, in edit mode as well. It draws the
 * soft range 0..1 of the zoom curve, the straight continuations beyond it, the hard-border
 * overshoot zones and the look-at anchor offset. Every point comes from
 * CameraZoomHandler.CalcualteCameraLocalPosition, so the drawing follows the current orientation's
 * distances.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    [ExecuteInEditMode]
    public class CameraZoomGizmoDrawHandler : MonoBehaviour
    {

        private CameraZoomHandler _zoomHandler;
        private Transform _lookAtTarget;

        [Inject]
        private void Construct(CameraZoomHandler zoomHandler, Transform lookAtTarget)
        {
            _zoomHandler = zoomHandler;
            _lookAtTarget = lookAtTarget;
        }

        private void OnDrawGizmos()
        {
            DrawCameraZoomCurve(100);
            DrawCameraZoomCurveContinuations();
            DrawHardZoomClamps();
            DrawZoomAnchorOffset();
        }

        public void DrawCameraZoomCurve(float length)
        {
            var formerPos = _zoomHandler.CalcualteCameraLocalPosition(0);

            // Samples (i + 1) / length for i from 0 to length, so with length 100 the last segment
            // reaches 1.01. Every tenth segment is red as a scale marker.
            for(int i = 0; i <= length; i++)
            {
                var pos = _zoomHandler.CalcualteCameraLocalPosition((i + 1) / length);
                Debug.DrawLine(formerPos, pos, i % 10 == 0 ? Color.red : Color.green);

                formerPos = pos;
            }
        }

        public void DrawCameraZoomCurveContinuations()
        {
            var baseZoomPos = _zoomHandler.CalcualteCameraLocalPosition(0);
            // Percents -1 and 2 use the linear extrapolation that continues the curves past their
            // first and last keys.
            var belowMinZoomPos = _zoomHandler.CalcualteCameraLocalPosition(-1);

            Debug.DrawLine(baseZoomPos, belowMinZoomPos, Color.cyan);

            baseZoomPos = _zoomHandler.CalcualteCameraLocalPosition(1);
            var aboveMaxZoomPos = _zoomHandler.CalcualteCameraLocalPosition(2);

            Debug.DrawLine(baseZoomPos, aboveMaxZoomPos, Color.cyan);
        }

        public void DrawHardZoomClamps()
        {
            var belowMinZoomPos = _zoomHandler.CalcualteCameraLocalPosition(0);
            // The red segments show how far the zoom can overshoot each end before the resistance
            // in CameraZoomHandler reaches zero.
            var belowMinHardZoomPos = _zoomHandler.CalcualteCameraLocalPosition(-_zoomHandler.NormalizedHardBorderBottomOffset);

            Debug.DrawLine(belowMinZoomPos, belowMinHardZoomPos, Color.red);

            var aboveMaxZoomPos = _zoomHandler.CalcualteCameraLocalPosition(1);
            var aboveMaxHardPos = _zoomHandler.CalcualteCameraLocalPosition(1 + _zoomHandler.NormalizedHardBorderTopOffset);

            Debug.DrawLine(aboveMaxZoomPos, aboveMaxHardPos, Color.red);
        }

        public void DrawZoomAnchorOffset()
        {
            Debug.DrawRay(_lookAtTarget.position, _zoomHandler.ZoomAnchorOffset, Color.yellow);
        }
    }
}
