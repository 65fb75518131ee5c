/*
 * Turns mouse events from MouseInputHandler into the zoom and drag state of
 * CameraPointerInputHandler. The constructor subscribes four callbacks and Dispose removes the
 * same four, so a disposed instance stops receiving input. The wheel callbacks feed Zooming and
 * ZoomDelta, and the drag callback toggles Dragging and the inertia flag. Pointer motion during a
 * drag becomes a world-space delta, which the base class publishes on its next Tick.
 */
using System;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CameraMouseInputHandler : CameraPointerInputHandler, IDisposable
    {
        [Serializable]
        public new class Settings : CameraPointerInputHandler.Settings
        {
            public MouseInputHandler.MouseButton CameraDragMouseButton;
        }

        private Settings _settings;
        private MouseInputHandler _inputHandler;

        public CameraMouseInputHandler(MouseInputHandler inputHandler, Settings settings, [Inject(Id = "MainCamera")] Camera mainCamera) : base(settings, mainCamera)
        {
            _inputHandler = inputHandler;
            _settings = settings;
            initObserver();
        }

        private void initObserver()
        {
            _inputHandler.addObserver(MouseInputHandler.ObservableOptions.MouseWheelScrolling, onMouseWheelScrollingChange);
            _inputHandler.addObserver(MouseInputHandler.ObservableOptions.MouseWheelScrollDelta, onMouseWheelDeltaChange);
            _inputHandler.addObserver(MouseInputHandler.ObservableOptions.LeftMouseButtonDragging, onDragChange);
            _inputHandler.addObserver(MouseInputHandler.ObservableOptions.MousePosition, onMousePositionChange);
        }

        public void Dispose()
        {
            _inputHandler.removeObserver(MouseInputHandler.ObservableOptions.MouseWheelScrolling, onMouseWheelScrollingChange);
            _inputHandler.removeObserver(MouseInputHandler.ObservableOptions.MouseWheelScrollDelta, onMouseWheelDeltaChange);
            _inputHandler.removeObserver(MouseInputHandler.ObservableOptions.LeftMouseButtonDragging, onDragChange);
            _inputHandler.removeObserver(MouseInputHandler.ObservableOptions.MousePosition, onMousePositionChange);
        }

        private void onDragChange()
        {
            // The UI check only stops a drag from starting over UI. A release over UI still passes
            // through, so Dragging can return to false.
            if(_inputHandler.PointerOverUI && _inputHandler.getDragging(_settings.CameraDragMouseButton))
            {
                return;
            }
                
            Dragging = _inputHandler.getDragging(_settings.CameraDragMouseButton);
            // Inertia runs only while not dragging, that is, after the button is released; the
            // base Tick reads this flag.
            _applyIntertina = !Dragging;
        }

        private void onMouseWheelDeltaChange()
        {
            if(_inputHandler.PointerOverUI)
            {
                return;
            }

            // Negated before the base setter multiplies by ZoomFactor: a wheel delta of 1 becomes
            // -1, then -2 with the default factor 2.
            ZoomDelta = -_inputHandler.MouseWheelDelta;
        }

        private void onMouseWheelScrollingChange()
        {
            if(_inputHandler.PointerOverUI && _inputHandler.MouseWheelScrolling)
            {
                return;
            }

            Zooming = _inputHandler.MouseWheelScrolling;
        }

        private void onMousePositionChange()
        {
            // Skips pointer moves while not dragging, while drag is disabled, or when the pointer
            // didn't move, so idle motion causes no plane raycasts.
            if(!_cameraDragEnabled || _inputHandler.MousePositionDelta.magnitude == 0 || !Dragging)
            {
                return;
            }
                
            ComputeDragTargetDelta(_inputHandler.FormerMousePosition, _inputHandler.MousePosition);
        }
    }
}
