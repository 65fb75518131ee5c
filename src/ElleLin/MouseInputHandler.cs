/*
 * Turns Unity's legacy mouse input into observable state for three buttons, the scroll wheel and
 * the pointer position. Each LateTick reads the wheel, then press and release edges, then checks
 * whether a held button has moved far enough to count as a drag, then publishes any pointer
 * movement. FixedTick separately runs down a timer that ends the scrolling state once the wheel
 * has been still for the configured time. The selection button's press and release also set the
 * base class's selection positions.
 */
using CalraNex;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class MouseInputHandler : InputHandler, ILateTickable, IFixedTickable, IInitializable
    {
        [System.Serializable]
        public class Settings : InputHandler.Settings
        {
            /// <summary>
            /// The button whose press and release positions become SelectionPointerDownPosition and
            /// SelectionPointerUpPosition.
            /// </summary>
            public MouseButton SelectionMouseButton;
            /// <summary>
            /// Distance in screen pixels between the press position and the current pointer
            /// position at which a held button turns into a drag; at 0.5, nearly any movement
            /// counts.
            /// </summary>
            public float DragThreshold = 0.5f;
            /// <summary>
            /// Seconds of fixed-step time the scrolling state survives after the last nonzero wheel
            /// reading.
            /// </summary>
            public float ScollingCancelTime = 0.1f;
        }
        [System.Serializable]
        public enum MouseButton
        {
            /// <summary>
            /// Values equal the button indexes that Input.GetMouseButtonDown and GetMouseButtonUp
            /// expect (0 left, 1 right, 2 middle), so checkMouseInput casts them directly.
            /// </summary>
            Left = 0,
            Middle = 2,
            Right = 1
        }
        public class ObservableOptions : InputHandler.ObservableOptions
        {
            public static readonly string MouseWheelScrolling = "wheelScrolling";
            public static readonly string MouseWheelScrollDelta = "wheelScrollDelta";
            public static readonly string LeftMouseButtonDragging = "leftMouseDragging";
            public static readonly string RightMouseButtonDragging = "rightMouseDragging";
            public static readonly string MiddleMouseButtonDragging = "middleMouseDragging";
            public static readonly string MousePosition = "mousePosition";
        }
        private Vector2 _mousePositionDelta = Vector2.zero;
        private Vector2 _formerMousePosition;
        private Vector2 _mousePosition = Vector2.zero;
        private bool _mouseWheelScrolling;
        private float _mouseWheelScrollDelta;
        private float _scrollingCountdown;
        private Settings _settings;
        private ScreenPositionsRepository _positionsRepository;
        private Dictionary<MouseButton, bool> _mouseButtonsDragging = new Dictionary<MouseButton, bool>();
        /// <summary>
        /// True from a press until the drag threshold is crossed or the button is released;
        /// checkDraggingStarted measures distance only while this is true.
        /// </summary>
        private Dictionary<MouseButton, bool> _mouseButtonsCheckDragging = new Dictionary<MouseButton, bool>();
        /// <summary>
        /// An entry is written on the first press of each button. It is read only while the
        /// matching check flag is set, and a press always sets that flag in the same branch.
        /// </summary>
        private Dictionary<MouseButton, Vector2> _mouseButtonsDownPosition = new Dictionary<MouseButton, Vector2>();
        public Vector2 MousePositionDelta { get => _mousePositionDelta; }
        public Vector2 MousePosition { get => _mousePosition; }
        public Vector2 FormerMousePosition { get => _formerMousePosition; }
        public bool MouseWheelScrolling
        {
            get => _mouseWheelScrolling;
            private set
            {
                if (_mouseWheelScrolling == value)
                {
                    return;
                }
                _mouseWheelScrolling = value;
                notifyObservers(ObservableOptions.MouseWheelScrolling);
            }
        }
        public float MouseWheelDelta
        {
            get => _mouseWheelScrollDelta;
            private set
            {
                if (_mouseWheelScrollDelta == value)
                {
                    return;
                }
                _mouseWheelScrollDelta = value;
                notifyObservers(ObservableOptions.MouseWheelScrollDelta);
            }
        }
        public MouseInputHandler(Settings settings, ScreenPositionsRepository screenPositionsRepository) : base(settings)
        {
            _settings = settings;
            _positionsRepository = screenPositionsRepository;
            initFields();
        }
        public void LateTick()
        {
            // The drag check runs after checkMouseInput, so a release on this frame has already
            // cleared the check flag before any distance is measured.
            checkMouseWheelInput();
            checkMouseInput();
            checkDraggingStarted();
            handleMousePositionChange();
        }
        public void FixedTick()
        {
            checkIsScrolling();
        }
        public override void Initialize()
        {
            base.Initialize();
            _formerMousePosition = Input.mousePosition;
        }
        protected override void initObserverOptions()
        {
            base.initObserverOptions();
            AddObservableOption(ObservableOptions.MouseWheelScrolling);
            AddObservableOption(ObservableOptions.MouseWheelScrollDelta);
            AddObservableOption(ObservableOptions.LeftMouseButtonDragging);
            AddObservableOption(ObservableOptions.MiddleMouseButtonDragging);
            AddObservableOption(ObservableOptions.RightMouseButtonDragging);
            AddObservableOption(ObservableOptions.MousePosition);
        }
        private void initFields()
        {
            // Both dictionaries get an entry for each of the three buttons, so later indexer reads
            // in checkDraggingStarted, setDragging and getDragging find a key.
            foreach (MouseButton button in Enum.GetValues(typeof(MouseButton)))
            {
                _mouseButtonsCheckDragging.Add(button, false);
                _mouseButtonsDragging.Add(button, false);
            }
            _formerMousePosition = Input.mousePosition;
        }
        private void checkMouseInput()
        {
            foreach (MouseButton button in Enum.GetValues(typeof(MouseButton)))
            {
                int intMouseButton = (int)button;
                if (Input.GetMouseButtonDown(intMouseButton))
                {
                    _mouseButtonsCheckDragging[button] = true;
                    _mouseButtonsDownPosition[button] = Input.mousePosition;
                    if(button == _settings.SelectionMouseButton)
                    {
                        SelectionPointerDownPosition = Input.mousePosition;
                    }
                }
                else if (Input.GetMouseButtonUp(intMouseButton))
                {
                    _mouseButtonsCheckDragging[button] = false;
                    setDragging(button, false);
                    _mouseButtonsDownPosition[button] = Vector2.zero;
                    if (button == _settings.SelectionMouseButton)
                    {
                        SelectionPointerUpPosition = Input.mousePosition;
                    }
                }
            }
        }
        private void checkSelectionCheckStart(MouseButton button)
        {
            if (button != _settings.SelectionMouseButton)
            {
                return;
            }
        }
        private void checkSelectionCheckEnd(MouseButton button)
        {
            if (button != _settings.SelectionMouseButton)
            {
                return;
            }
        }
        private void checkMouseWheelInput()
        {
            // The delta is assigned every frame, so it falls back to 0 and notifies once when the
            // wheel stops; any nonzero value restarts the countdown. With ScollingCancelTime 0.1
            // and a fixed step of 0.02, scrolling ends about five or six fixed steps after the
            // last wheel movement.
            MouseWheelDelta = Input.GetAxis("Mouse ScrollWheel");
            if (_mouseWheelScrollDelta == 0)
            {
                return;
            }
            MouseWheelScrolling = true;
            _scrollingCountdown = _settings.ScollingCancelTime;
        }
        private void checkDraggingStarted()
        {
            foreach (MouseButton button in Enum.GetValues(typeof(MouseButton)))
            {
                if (_mouseButtonsCheckDragging[button] == false)
                {
                    continue;
                }
                // Distance is measured from the stored press position, not from the last frame, so
                // slow movement still adds up until it reaches DragThreshold. Once it does, the
                // check stops and the drag flag stays true until release.
                float distance = Vector2.Distance(_mouseButtonsDownPosition[button], Input.mousePosition);
                if (distance < _settings.DragThreshold)
                {
                    continue;
                }
                _mouseButtonsCheckDragging[button] = false;
                setDragging(button, true);
            }
        }
        private void handleMousePositionChange()
        {
            if (_mousePosition == (Vector2)Input.mousePosition)
            {
                return;
            }
            _formerMousePosition = _mousePosition;
            _mousePosition = Input.mousePosition;
            _positionsRepository.AddPosition(ScreenPositionKey.SinglePointerPosition.ToString(), _mousePosition, Vector3.zero);
            // For example, moving from (100, 200) to (103, 198) stores (100, 200) as the former
            // position and a delta of (3, -2), which is also handed to the base class as
            // SinglePointerDelta.
            _mousePositionDelta = _mousePosition - _formerMousePosition;
            onSinglePointerPositionChange(_mousePosition);
            SinglePointerDelta = _mousePositionDelta;
            notifyObservers(ObservableOptions.MousePosition);
        }
        private void setDragging(MouseButton button, bool value)
        {
            // Observers hear only real changes, so a release without a drag, which sets false over
            // false, sends nothing.
            if ( _mouseButtonsDragging[button] == value)
            {
                return;
            }
            _mouseButtonsDragging[button] = value;
            notifyObserverOfDraggingChanged(button);
        }
        public bool getDragging(MouseButton button)
        {
            return _mouseButtonsDragging[button];
        }
        private void notifyObserverOfDraggingChanged(MouseButton button)
        {
            switch(button)
            {
                case MouseButton.Left:
                    notifyObservers(ObservableOptions.LeftMouseButtonDragging);
                    break;
                case MouseButton.Middle:
                    notifyObservers(ObservableOptions.MiddleMouseButtonDragging);
                    break;
                case MouseButton.Right:
                    notifyObservers(ObservableOptions.RightMouseButtonDragging);
                    break;
            }
        }
        private void checkIsScrolling()
        {
            // Once the countdown reaches zero, it is pinned at 0 and scrolling is set false on
            // each later step; the property setter keeps that from notifying more than once.
            if (_scrollingCountdown <= 0)
            {
                MouseWheelScrolling = false;
                _scrollingCountdown = 0;
                return;
            }
            _scrollingCountdown -= Time.fixedDeltaTime;
        }
    }
}
