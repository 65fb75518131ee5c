/*
 * Turns a short, nearly still press into an object selection. Subclasses supply pointer position
 * and delta and set the down and up positions. A press off the UI raycasts, remembers the top hit
 * and starts a check with a time budget and a distance budget. Tick spends time, and delta changes
 * add distance. Exceeding either budget ends the check. A release while the check is running
 * selects the object only if the top hit is the same one. Initialize must run first, or presses
 * and releases reach no observer.
 */
using System.Collections.Generic;
using CalraNex;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace ElleLin {

    public class InputHandler : ObservableObject, ITickable, IInitializable {

        [System.Serializable]
        public class Settings {
            /// <summary>
            /// Seconds a press may last and still count as a selection.
            /// </summary>
            public float SinglePointerMaximalSelectionTime = 0.25f;
            /// <summary>
            /// Largest sum of SinglePointerDelta magnitudes allowed during a press, in the units of
            /// that delta.
            /// </summary>
            public float SinglePointerMaximalSelectionDistance = 5f;
            public LayerMask UILayerMask = 32;
        }

        private Settings _settings;
        /// <summary>
        /// Set only by onSinglePointerPositionChange; it stops a new selection check from starting
        /// while true.
        /// </summary>
        private bool _pointerOverUI;

        private float _currentSelectionCheckTimer;
        private float _currentSelectionCheckDistance;
        private bool _checkSelection;
        private GameObject _objectToCheckSelection;
        private GameObject _selectedObject;

        private Vector2 _singlePointerPosition;
        private Vector2 _selectionPointerDownPosition = Vector2.zero;
        private Vector2 _selectionPointerUpPosition = Vector2.zero;
        private Vector2 _singlePointerDelta = Vector2.zero;
        private Dictionary<int, bool> _pointerOverUIDictionary = new Dictionary<int, bool>();

        public InputHandler(Settings settings) {
            _settings = settings;
        }

        public virtual void Initialize() {
            initObserver();
        }

        protected override void initObserverOptions() {
            AddObservableOption(ObservableOptions.SinglePointerDelta);
            AddObservableOption(ObservableOptions.ObjectSelected);
            AddObservableOption(ObservableOptions.SelectionPointerDownPosition);
            AddObservableOption(ObservableOptions.SelectionPointerUpPosition);
        }

        private void initObserver() {
            addObserver(ObservableOptions.SelectionPointerDownPosition, checkPointerDownPosition);
            addObserver(ObservableOptions.SelectionPointerUpPosition, checkPointerUpPosition);
        }

        public virtual void Tick() {
            addSelectionCheckTimeDelta();
        }

        /// <summary>
        /// Notifies only when the value changes. For example, two deltas of (3, 4) in a row add 5
        /// to the selection distance once, not 10.
        /// </summary>
        public Vector2 SinglePointerDelta {
            get { return _singlePointerDelta; }
            protected set {
                if (_singlePointerDelta == value) {
                    return;
                }
                _singlePointerDelta = value;
                notifyObservers(ObservableOptions.SinglePointerDelta);
            }
        }

        public Vector2 SelectionPointerDownPosition {
            get { return _selectionPointerDownPosition; }
            set {
                // Every press notifies, also one at the same position as the last.
                _selectionPointerDownPosition = value;
                notifyObservers(ObservableOptions.SelectionPointerDownPosition);
            }
        }

        protected Vector2 SelectionPointerUpPosition {
            get { return _selectionPointerUpPosition; }
            set {
                // Every release notifies, also one at the same position as the last.
                _selectionPointerUpPosition = value;
                notifyObservers(ObservableOptions.SelectionPointerUpPosition);
            }
        }

        /// <summary>
        /// The UI state comes from the last reported position. If the event system is missing, the
        /// previous state is kept.
        /// </summary>
        protected void onSinglePointerPositionChange(Vector2 mousePosition) {
            _singlePointerPosition = mousePosition;

            if (EventSystem.current == null) {
                return;
            }
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.position = mousePosition;
            List<RaycastResult> hitResults = new List<RaycastResult>();

            EventSystem.current.RaycastAll(pointerEventData, hitResults);

            foreach (var hit in hitResults) {
                // OR-ing the hit layer's bit into the mask leaves it unchanged only when that bit
                // is already set. For example, a hit on layer 2 adds bit 4 and matches only if the
                // mask holds 4.
                if (
                    _settings.UILayerMask == (_settings.UILayerMask | (1 << hit.gameObject.layer))
                ) {
                    _pointerOverUI = true;
                    return;
                }
            }
            _pointerOverUI = false;
        }

        /// <summary>
        /// EventSystem.RaycastAll sorts its results, so index 0 is the front-most hit. It becomes
        /// the selection candidate.
        /// </summary>
        protected void checkPointerDownPosition() {
            if (EventSystem.current == null || _pointerOverUI) {
                return;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = SelectionPointerDownPosition;
            List<RaycastResult> hitResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, hitResults);
            if (hitResults.Count == 0) {
                return;
            }

            _objectToCheckSelection = hitResults[0].gameObject;
            initSelectionCheck();
        }

        /// <summary>
        /// The check ends on every release before the comparison, so a release over another object
        /// or over nothing selects nothing.
        /// </summary>
        protected void checkPointerUpPosition() {
            if (EventSystem.current == null || !_checkSelection) {
                return;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = SelectionPointerUpPosition;
            List<RaycastResult> hitResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, hitResults);
            endSelectionCheck();
            if (hitResults.Count == 0 || hitResults[0].gameObject != _objectToCheckSelection) {
                return;
            }

            SelectedGameObject = hitResults[0].gameObject;
        }

        /// <summary>
        /// Valid while time remains and the moved distance is within the limit. With the default
        /// 0.25 s, roughly 15 frames of about 0.017 s use up the timer.
        /// </summary>
        private bool isObjectSelectionValid() {
            return _currentSelectionCheckTimer > 0 && _currentSelectionCheckDistance <= _settings.SinglePointerMaximalSelectionDistance;
        }

        private void checkObjectSelected() {
            if (isObjectSelectionValid()) {
                return;
            }
            endSelectionCheck();
        }

        /// <summary>
        /// Resets both budgets and subscribes to delta changes; endSelectionCheck removes that
        /// subscription again.
        /// </summary>
        private void initSelectionCheck() {
            _checkSelection = true;
            _currentSelectionCheckTimer = _settings.SinglePointerMaximalSelectionTime;
            _currentSelectionCheckDistance = 0;
            addObserver(ObservableOptions.SinglePointerDelta, addSelectionCheckDistanceDelta);
        }

        private void endSelectionCheck() {
            _checkSelection = false;
            removeObserver(ObservableOptions.SinglePointerDelta, addSelectionCheckDistanceDelta);
        }

        private void addSelectionCheckDistanceDelta() {
            _currentSelectionCheckDistance += _singlePointerDelta.magnitude;
            checkObjectSelected();
        }

        /// <summary>
        /// Called every Tick but only counts down while a check is running.
        /// </summary>
        private void addSelectionCheckTimeDelta() {
            if (!_checkSelection) {
                return;
            }
            _currentSelectionCheckTimer -= Time.deltaTime;
            checkObjectSelected();
        }

        /// <summary>
        /// Stores a per-pointer flag by ID; a repeated ID overwrites the earlier value.
        /// </summary>
        public void SetPointerOverUI(int id, bool overUI) {
            _pointerOverUIDictionary[id] = overUI;
        }

        public void RemovePointerOverUI(int id) {
            if (_pointerOverUIDictionary.ContainsKey(id)) {
                _pointerOverUIDictionary.Remove(id);
            }
        }

        public bool PointerOverUI {
            get { return _pointerOverUI; }
        }

        /// <summary>
        /// Notifies on every assignment, so selecting the same object again still raises
        /// ObjectSelected.
        /// </summary>
        public GameObject SelectedGameObject {
            get { return _selectedObject; }
            private set {
                _selectedObject = value;
                notifyObservers(ObservableOptions.ObjectSelected);
            }
        }

        public Vector2 SinglePointerPosition {
            get { return _singlePointerPosition; }
        }

        /// <summary>
        /// Keys used with the observable base for notifying and observing.
        /// </summary>
        public class ObservableOptions {
            public static readonly string SelectionPointerDownPosition = "singlePointerDownPos";
            public static readonly string SelectionPointerUpPosition = "singlePointerUpPos";
            public static readonly string SinglePointerDelta = "singlePointerDelta";
            public static readonly string ObjectSelected = "objectSelected";
        }
    }
}
