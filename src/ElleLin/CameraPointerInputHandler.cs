/*
 * Base for pointer-driven camera input. Subclasses set Zooming, ZoomDelta and Dragging and feed
 * screen positions to ComputeDragTargetDelta, and this class notifies observers under the
 * ObservableOptions keys. Drag motion is measured by raycasting screen points onto a fixed world
 * plane and summing the world-space differences in _tickDelta. Each Tick first adds decaying
 * inertia to that sum, then publishes it as DragTargetDelta, derives the next inertia from it, and
 * clears it.
 */
using System;
using UnityEngine;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public abstract class CameraPointerInputHandler : ObservableObject, ITickable
    {
        [Serializable]
        public class Settings
        {
            [Header("Zoom")]
            public float ZoomFactor = 2.0f;
            public bool CameraZoomEnabled = true;

            [Header("Drag")]
            public bool CameraDragEnabled = true;
            public bool InertinaEnabled = true;
            [Range(0,  1)]
            public float InertinaFactor = 0.9f;
            public float InertinaMagnitudeBorder = 0.01f;

            [Header("Drag - Ground Plane")]
            public Vector3 PositionVector = Vector3.zero;
            public Vector3 DirectionVector1 = Vector3.forward;
            public Vector3 DirectionVector2 = Vector3.left;
        }

        /// <summary>
        /// Keys registered in initObserverOptions and passed to notifyObservers; observers
        /// subscribe by these strings.
        /// </summary>
        [Serializable]
        public class ObservableOptions
        {
            public static string Zooming = "zooming";
            public static string ZoomDelta = "zoomDelta";
            public static string IsDragTargetDelta = "dragTargetDelta";
            public static string Dragging = "dragging"; 
        }

        private Settings _settings;
        private Camera _camera;

        protected bool _cameraZoomEnabled;
        protected float _zoomDelta;
        protected bool _cameraDragEnabled;
        private Plane _dragPlane;

        private Vector3 _dragTargetDelta = Vector3.zero;
        private bool _dragging;
        private bool _zooming;
        private bool _inertinaEnabled;
        private Vector3 _inertinaDragDelta = Vector3.zero;
        /// <summary>
        /// Sums world deltas between ticks, so several pointer moves in one frame add up.
        /// </summary>
        private Vector3 _tickDelta = Vector3.zero;
        /// <summary>
        /// Set by subclasses; inertia is added only while this is true.
        /// </summary>
        protected bool _applyIntertina;

        public CameraPointerInputHandler(Settings settings, Camera camera)
        {
            _settings = settings;
            _camera = camera;

            initFields();
        }

        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.ZoomDelta);
            AddObservableOption(ObservableOptions.Zooming);
            AddObservableOption(ObservableOptions.IsDragTargetDelta);
            AddObservableOption(ObservableOptions.Dragging);
        }

        private void initFields()
        {
            _cameraDragEnabled = _settings.CameraDragEnabled;
            _cameraZoomEnabled = _settings.CameraZoomEnabled;
            _inertinaEnabled = _settings.InertinaEnabled;

            // A plane through PositionVector, spanned by the two direction vectors. With the
            // defaults (zero, forward, left) it is the world XZ plane at y = 0.
            _dragPlane = new Plane(_settings.PositionVector, _settings.PositionVector + _settings.DirectionVector1, _settings.PositionVector + _settings.DirectionVector2);
        }

        public float ZoomDelta
        {
            get
            {
                return _zoomDelta;
            }
            protected set
            {
                // Scaling happens before the comparison, so equality is checked on the scaled
                // value; repeated identical deltas send no notification.
                value *= _settings.ZoomFactor;

                if(_zoomDelta == value)
                {
                    return;
                }

                _zoomDelta = value;

                notifyObservers(ObservableOptions.ZoomDelta);
            }
        }

        public Vector3 DragTargetDelta
        {
            get
            {
                return _dragTargetDelta;
            }
        }

        public bool Dragging
        {
            get
            {
                return _dragging;
            }
            protected set
            {
                if(_dragging == value)
                {
                    return;
                }

                _dragging = value;

                notifyObservers(ObservableOptions.Dragging);
            }
        }

        public bool Zooming
        {
            get
            {
                return _zooming;
            }
            protected set
            {
                if(_zooming == value)
                {
                    return;
                }

                _zooming = value;

                notifyObservers(ObservableOptions.Zooming);
            }
        }

        public void Tick()
        {
            // Order matters: inertia is added to _tickDelta before it is published, so a released
            // drag keeps producing DragTargetDelta.
            handleInertina();
            applyTickDelta();
        }

        private void applyTickDelta()
        {
            _dragTargetDelta = _tickDelta;
            // The new inertia points along this tick's delta, with the average of the old inertia
            // magnitude and this tick's magnitude. Coasting with no pointer input: inertia 10 with
            // factor 0.9 adds 9, and the new inertia is (9 + 9) / 2 = 9, so inertia shrinks by
            // InertinaFactor each tick. A zero delta zeroes inertia, because its normalized
            // direction is zero.
            _inertinaDragDelta = _dragTargetDelta.normalized * (_inertinaDragDelta.magnitude + _dragTargetDelta.magnitude)/2f;
            if(_dragTargetDelta == Vector3.zero)
            {
                return;
            }

            notifyObservers(ObservableOptions.IsDragTargetDelta);
            // Reset only after a nonzero delta; a zero sum is already zero.
            _tickDelta = Vector3.zero;
        }

        protected void ComputeDragTargetDelta(Vector2 formerPointerInput, Vector2 currentPointerInput)
        {
            Vector3 newWorldPos = RaycastDragPlane(currentPointerInput);
            Vector3 formerWorldPos = RaycastDragPlane(formerPointerInput);

            // A zero point marks a miss from RaycastDragPlane, so the move adds nothing. A hit
            // exactly at the world origin is treated the same way.
            if(newWorldPos == Vector3.zero || formerWorldPos == Vector3.zero)
            {
                _tickDelta += Vector3.zero;
            }
            else
            {
                _tickDelta += newWorldPos - formerWorldPos;
            }
        }

        protected Vector3 RaycastDragPlane(Vector2 screenCoordinates)
        {
            Ray ray = _camera.ScreenPointToRay(screenCoordinates);
            float rayDistance;

            // Returns Vector3.zero when the ray is parallel to the plane or points away from it.
            return _dragPlane.Raycast(ray, out rayDistance) ? ray.GetPoint(rayDistance) : Vector3.zero;
        }

        private void handleInertina()
        {
            if(!_inertinaEnabled || !_applyIntertina || _inertinaDragDelta == Vector3.zero)
            {
                return;
            }
                
            _inertinaDragDelta *= _settings.InertinaFactor;

            // Below the threshold, inertia stops entirely. With factor 0.9 and border 0.01, a
            // magnitude of 1 ends after about 44 ticks.
            if(_inertinaDragDelta.magnitude <= _settings.InertinaMagnitudeBorder)
            {
                _inertinaDragDelta = Vector3.zero;
                return;
            }
                
            _tickDelta += _inertinaDragDelta;
        }
    }
}
