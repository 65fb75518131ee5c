/*
 * Adapts touch gestures to the camera pointer base class. The constructor registers four observers
 * on the touch handler, and Dispose removes the same four. Swipe state toggles Dragging and
 * inertia, and swipe position changes feed drag deltas. Pinch state toggles Zooming, and pinch
 * magnitude deltas become ZoomDelta. Gestures that start over UI are ignored, and the base class
 * enable flags gate zoom and drag.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CameraTouchInputHandler : CameraPointerInputHandler, IDisposable
    {
        private TouchInputHandler _inputHandler;
        
        public CameraTouchInputHandler(TouchInputHandler inputHandler, CameraPointerInputHandler.Settings settings, [Inject(Id = "MainCamera")] Camera mainCamera)
            : base(settings, mainCamera)
        {
            _inputHandler = inputHandler;
            initObserver();
        }

        private void initObserver()
        {
            _inputHandler.addObserver(TouchInputHandler.ObservableOptions.TwoFingerPinchMagnitudeDelta, onPinchDeltaChange);
            _inputHandler.addObserver(TouchInputHandler.ObservableOptions.Pinching, onPinchingChange);
            _inputHandler.addObserver(TouchInputHandler.ObservableOptions.SwipePointerPosition, onSwipePointerPositionChange);
            _inputHandler.addObserver(TouchInputHandler.ObservableOptions.Swiping, onSwiping);

        }
        
        public void Dispose()
        {
            _inputHandler.removeObserver(TouchInputHandler.ObservableOptions.TwoFingerPinchMagnitudeDelta, onPinchDeltaChange);
            _inputHandler.removeObserver(TouchInputHandler.ObservableOptions.Pinching, onPinchingChange);
            _inputHandler.removeObserver(TouchInputHandler.ObservableOptions.SwipePointerPosition, onSwipePointerPositionChange);
            _inputHandler.removeObserver(TouchInputHandler.ObservableOptions.Swiping, onSwiping);
        }
        
        private void onSwiping()
        {
            // Only starting a one-finger swipe over UI is ignored. Ending a swipe passes through,
            // so Dragging can still be switched off while the pointer is over UI.
            if (_inputHandler.PointerOverUI && _inputHandler.SwipingWithOneFinger) return;
            Dragging = _inputHandler.SwipingWithOneFinger;
            _applyIntertina = !Dragging;
        }

        private void onPinchDeltaChange()
        {
            // A zero pinch delta is skipped, so ZoomDelta keeps its last nonzero value.
            if (!_cameraZoomEnabled || _inputHandler.TwoFingerPinchMagnitudeDelta == 0) return;
            ZoomDelta = _inputHandler.TwoFingerPinchMagnitudeDelta;
        }

        private void onSwipePointerPositionChange()
        {
            // Drag targets are computed only during an active drag in which the finger actually
            // moved, from the previous and current pointer positions.
            if (!_cameraDragEnabled || _inputHandler.OneFingerSwipeDelta.magnitude == 0 || !Dragging) return;
            ComputeDragTargetDelta(_inputHandler.FormerSwipePointerPosition, _inputHandler.SwipePointerPosition);
        }

        private void onPinchingChange()
        {
            // Same rule as onSwiping: starting a pinch over UI is ignored, and stopping one always
            // goes through.
            if (_inputHandler.PointerOverUI && _inputHandler.PinchingWithTwoFingers) return;
            Zooming = _inputHandler.PinchingWithTwoFingers;
        }
    }
}
