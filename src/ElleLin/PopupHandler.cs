/*
 * Shows popups one at a time. A popup requested while another is open is hidden and queued. When
 * the current popup raises OnClose, the handler clears it and shows the next queued one in order.
 * Showing a popup subscribes to OnClose and activates the popup through a coroutine run on the
 * AsyncProcessor.
 */
using UnityEngine;
using System.Collections.Generic;
using CalraNex;

namespace ElleLin
{
    public class PopupHandler {

        public PopupHandler(AsyncProcessor processor)
        {
            _processor = processor; 
            initFields();
        }

        void initFields()
        {
            _queuedPopups = new List<PopupViewModel>();
        }
        void onCurrentPopupClosing()
        {
            _currentPopup.OnClose -= onCurrentPopupClosing;
            _currentPopup = null;
            displayNextPopup();
        }

        public void RequestDisplayPopup(PopupViewModel popup)
        {
            if (_currentPopup == null)
            {
                _currentPopup = popup;
                displayPopup(_currentPopup);
            }
            else
            {
                _queuedPopups.Add(popup);
                popup.gameObject.SetActive(false);
            }
        }

        public void RemovePopup(PopupViewModel popup)
        {
            // For the current popup only the out animation starts; it stays current until it
            // raises OnClose.
            if (_currentPopup == popup)
            {
                if (popup != null)
                    popup.StartOutAnimation();
            }
            else if(_queuedPopups.Contains(popup))
            {
                // Queued popups are dropped from the queue so they are never shown.
                popup.StartOutAnimation();
                _queuedPopups.Remove(popup);
            }
        }

        void displayNextPopup()
        {
            if (_queuedPopups.Count <= 0)
                return;

            _currentPopup = _queuedPopups[0];
            _queuedPopups.RemoveAt(0);

            // Null entries are skipped by recursing to the next queued popup.
            if (_currentPopup == null)
            {
                displayNextPopup();
                return;
            }

            displayPopup(_currentPopup);

        }

        void displayPopup(PopupViewModel popup)
        {
            popup.OnClose += onCurrentPopupClosing;
            _processor.StartCoroutine(doPopupDisplay(popup));
        }

        System.Collections.IEnumerator doPopupDisplay(PopupViewModel popup)
        {
            // Activation waits for a coroutine yield, so the popup is enabled and animated after
            // the current call returns.
            yield return new WaitForSeconds(0);
            popup.gameObject.SetActive(true);
            popup.StartInAnimation();
        }

        AsyncProcessor _processor;
        PopupViewModel _currentPopup;
        List<PopupViewModel> _queuedPopups;


    }
}
