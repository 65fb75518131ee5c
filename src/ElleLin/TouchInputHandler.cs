/*
 * Turns Unity touch input into one-finger swipe and two-finger pinch gestures with observable
 * state. Each LateTick first reacts to a change in touch count, ending the gesture of the old
 * count and arming a check for the new one. It then advances whichever check or gesture is active
 * and stores the count for the next frame. A check becomes a gesture only once movement from the
 * start positions passes its threshold. Tick separately reports every touch position to the base
 * class and, with exactly one touch, sets the selection positions.
 */
using CalraNex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class TouchInputHandler : InputHandler, ILateTickable, ITickable
    {
        [System.Serializable]
        public class Settings : InputHandler.Settings
        {
            /// <summary>
            /// Pixels the first touch must travel from its start position before a swipe begins.
            /// </summary>
            public float OneFingerTouchToSwipeThreshold = 0.5f;
            /// <summary>
            /// Pixels by which the gap between the two touches must grow or shrink from its start
            /// before a pinch begins.
            /// </summary>
            public float TwoFingersTouchToPinchThreshold = 0.5f;
        }
        public class ObservableOptions : InputHandler.ObservableOptions
        {
            public static readonly string Pinching = "pinching";
            public static readonly string Swiping = "swiping";
            public static readonly string TwoFingerPinchMagnitudeDelta = "pinchMagnitudeDelta";
            public static readonly string SwipePointerPosition = "swipePointerPos";
        }
        /// <summary>
        /// Keyed by index into Input.touches, not by fingerId. Entries stay after a finger lifts
        /// and are overwritten when a touch at that index begins on a frame where the count
        /// changed, or when the count changes to two.
        /// </summary>
        private Dictionary<int, Vector2> _touchStartPositions = new Dictionary<int, Vector2>();
        private int _formerTouchCount;
        /// <summary>
        /// Set when the count becomes one, and cleared when the swipe starts or when the count
        /// changes away from one.
        /// </summary>
        private bool _checkingOneFingerSwipe;
        private bool _swipingWithOneFinger;
        private Vector2 _oneFingerSwipeDelta = Vector2.zero;
        private Vector2 _formerSwipePointerPosition = Vector2.zero;
        private Vector2 _swipePointerPosition = Vector2.zero;
        private bool _pinchingWithTwoFingers;
        private float _twoFingerPinchMagnitudeDelta;
        private Vector2 _previousTwoFingerDistance = Vector2.zero;
        private bool _checkingTwoFingersPinch;
        private float _twoFingersStartDistance;
        private Settings _settings;
        private ScreenPositionsRepository _positionsRepository;
        public Vector2 OneFingerSwipeDelta { get => _oneFingerSwipeDelta; }
        public Vector2 FormerSwipePointerPosition { get => _formerSwipePointerPosition; }
        public Vector2 SwipePointerPosition
        {
            get => _swipePointerPosition;
            private set
            {
                if (_swipePointerPosition == value)
                {
                    return;
                }
                _swipePointerPosition = value;
                notifyObservers(ObservableOptions.SwipePointerPosition);
            }
        }
        public float TwoFingerPinchMagnitudeDelta
        {
            get => _twoFingerPinchMagnitudeDelta;
            private set
            {
                // There is no equality check here, so every frame of a pinch notifies observers,
                // even with a zero delta.
                _twoFingerPinchMagnitudeDelta = value;
                notifyObservers(ObservableOptions.TwoFingerPinchMagnitudeDelta);
            }
        }
        public bool SwipingWithOneFinger
        {
            get => _swipingWithOneFinger;
            private set
            {
                if (_swipingWithOneFinger == value)
                {
                    return;
                }
                _swipingWithOneFinger = value;
                notifyObservers(ObservableOptions.Swiping);
            }
        }
        public bool PinchingWithTwoFingers
        {
            get => _pinchingWithTwoFingers;
            private set
            {
                if (_pinchingWithTwoFingers == value)
                {
                    return;
                }
                _pinchingWithTwoFingers = value;
                notifyObservers(ObservableOptions.Pinching);
            }
        }
        public TouchInputHandler(Settings settings, ScreenPositionsRepository screenPositionsRepository) : base(settings)
        {
            _settings = settings;
            _positionsRepository = screenPositionsRepository;
        }
        protected override void initObserverOptions()
        {
            base.initObserverOptions();
            AddObservableOption(ObservableOptions.Pinching);
            AddObservableOption(ObservableOptions.Swiping);
            AddObservableOption(ObservableOptions.TwoFingerPinchMagnitudeDelta);
            AddObservableOption(ObservableOptions.SwipePointerPosition);
        }
        public void LateTick()
        {
            checkTouchCountChange();
            updateHandler();
            // Stored after handling, so the next frame compares against this frame's count.
            _formerTouchCount = Input.touchCount;
        }
        public override void Tick()
        {
            checkFingerOverUI();
            checkSelectionPosition();
        }
        private void checkTouchCountChange()
        {
            if (Input.touchCount == _formerTouchCount)
            {
                return;
            }
            // Counts other than 1 and 2 have no gesture, so leaving them resets nothing. For
            // instance, going from two fingers to three ends the pinch and arms no new check.
            switch (_formerTouchCount)
            {
                case 1:
                    _checkingOneFingerSwipe = false;
                    _oneFingerSwipeDelta = Vector2.zero;
                    SwipingWithOneFinger = false;
                    break;
                case 2:
                    _checkingTwoFingersPinch = false;
                    PinchingWithTwoFingers = false;
                    break;
            }
            // Runs before the new check is armed, so a touch that began this frame already has its
            // start entry.
            checkTouchPositions();
            switch (Input.touchCount)
            {
                case 1:
                    _checkingOneFingerSwipe = true;
                    break;
                case 2:
                    _checkingTwoFingersPinch = true;
                    // Start entries for indexes 0 and 1 are reset to the current positions.
                    _touchStartPositions[0] = Input.GetTouch(0).position;
                    _touchStartPositions[1] = Input.GetTouch(1).position;
                    _twoFingersStartDistance = Vector2.Distance(_touchStartPositions[0], _touchStartPositions[1]);
                    break;
            }
        }
        private void checkTouchPositions()
        {
            for (int touch = 0; touch < Input.touches.Length; ++touch)
            {
                if (Input.GetTouch(touch).phase != TouchPhase.Began)
                {
                    continue;
                }
                _touchStartPositions[touch] = Input.GetTouch(touch).position;
                _positionsRepository.AddPosition(ScreenPositionKey.SinglePointerPosition.ToString(), _touchStartPositions[touch], Vector3.zero);
            }
        }
        private void checkSelectionPosition()
        {
            if (Input.touchCount != 1)
            {
                return;
            }
            // Only single-touch frames count, so a tap while another finger is down sets neither
            // position.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                SelectionPointerUpPosition = Input.GetTouch(0).position;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                SelectionPointerDownPosition = Input.GetTouch(0).position;
            }
        }
        private void updateHandler()
        {
            // Checks run before the gesture updates, so on the frame a check succeeds its gesture
            // update also runs. For a swipe, the finger's deltaPosition is applied at once.
            if (_checkingOneFingerSwipe)
            {
                checkOneFingerSwipe();
            }
            if (_checkingTwoFingersPinch)
            {
                checkTwoFingersPinch();
            }
            if (SwipingWithOneFinger)
            {
                updateSwipePosition();
            }
            if (PinchingWithTwoFingers)
            {
                calculateTwoFingersPinchDelta();
            }
        }
        private void checkOneFingerSwipe()
        {
            // Compares against the start position, so a slow drag still triggers once the total
            // offset reaches the threshold; at 0.5, nearly any movement does.
            if ((Input.GetTouch(0).position - _touchStartPositions[0]).magnitude < _settings.OneFingerTouchToSwipeThreshold)
            {
                return;
            }
            SwipingWithOneFinger = true;
            // The pointer fields are set directly rather than through SwipePointerPosition, so
            // starting a swipe notifies only the Swiping option.
            _formerSwipePointerPosition = Input.GetTouch(0).position;
            _swipePointerPosition = Input.GetTouch(0).position;
            _oneFingerSwipeDelta = Vector2.zero;
            _checkingOneFingerSwipe = false;
        }
        private void checkTwoFingersPinch()
        {
            float currentDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            if (Mathf.Abs(currentDistance - _twoFingersStartDistance) < _settings.TwoFingersTouchToPinchThreshold)
            {
                return;
            }
            PinchingWithTwoFingers = true;
            _checkingTwoFingersPinch = false;
            _twoFingerPinchMagnitudeDelta = 0;
            // Seeds the previous gap from the start positions, so the first delta after crossing
            // the threshold covers all movement since the two fingers landed.
            _previousTwoFingerDistance = _touchStartPositions[0] - _touchStartPositions[1];
        }
        private void calculateTwoFingersPinchDelta()
        {
            Vector2 currentDistance = Input.GetTouch(0).position - Input.GetTouch(1).position;
            // Positive when the fingers move together: a gap shrinking from 200 to 180 pixels
            // gives 20, and one spreading from 200 to 230 gives -30.
            TwoFingerPinchMagnitudeDelta = _previousTwoFingerDistance.magnitude - currentDistance.magnitude;
            _previousTwoFingerDistance = currentDistance;
        }
        private void updateSwipePosition()
        {
            // Frames where the finger is still leave the delta and position unchanged and notify
            // nothing.
            if (Input.GetTouch(0).deltaPosition.magnitude == 0)
            {
                return;
            }
            _oneFingerSwipeDelta = Input.GetTouch(0).deltaPosition;
            SinglePointerDelta = _oneFingerSwipeDelta;
            _formerSwipePointerPosition = _swipePointerPosition;
            SwipePointerPosition = Input.GetTouch(0).position;
        }
        private void checkFingerOverUI()
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                // Called for every touch, not only the first, on every frame whether or not that
                // touch moved.
                onSinglePointerPositionChange(Input.GetTouch(i).position);
            }
        }
    }
}
