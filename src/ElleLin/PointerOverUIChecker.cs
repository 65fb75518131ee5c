/*
 * Tells the input handler whether the single pointer is over UI that this canvas's graphic
 * raycaster hits. Each instance reports under its own ID. It checks once on enable and again
 * whenever the pointer moves. On disable it withdraws its entry and stops observing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class PointerOverUIChecker : MonoBehaviour
    {

        private InputHandler _inputHandler;
        private Guid _iD;
        
        [SerializeField]
        private GraphicRaycaster _graphicRaycaster;

        [Inject]
        private void Construct(InputHandler inputHandler)
        {
            _inputHandler = inputHandler;
            // A new Guid per instance; its hash code is the key under which this checker's state
            // is set and removed.
            _iD = Guid.NewGuid();
        }

        protected virtual void OnEnable()
        {
            checkPointerOverUI();
            _inputHandler.addObserver(InputHandler.ObservableOptions.SinglePointerDelta, onInputDeltaChange);
        }

        protected virtual void OnDisable()
        {
            // Withdraws this checker's entry, so it reports no state while disabled.
            _inputHandler.RemovePointerOverUI(_iD.GetHashCode());
            _inputHandler.removeObserver(InputHandler.ObservableOptions.SinglePointerDelta, onInputDeltaChange);
        }

        protected virtual void Reset()
        {
            _graphicRaycaster = GetComponent<GraphicRaycaster>();
        }

        private void onInputDeltaChange()
        {
            if (_inputHandler.SinglePointerDelta == Vector2.zero) return;
            checkPointerOverUI();
        }
        
        private void checkPointerOverUI()
        {
            // Without an event system no PointerEventData can be built, so the check is skipped
            // and the last reported state stays.
            if (EventSystem.current == null) return;
            
            var pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.position = _inputHandler.SinglePointerPosition;
            var results  = new List<RaycastResult>();
            
            _graphicRaycaster.Raycast(pointerEventData, results);
            _inputHandler.SetPointerOverUI(_iD.GetHashCode(), results.Count > 0);
        }
    }
}
