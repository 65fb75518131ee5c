/*
 * Base class for popups driven by a DoozyUI UIElement. Showing and hiding each start two
 * coroutines on the injected AsyncProcessor: the real animation, and a fallback that forces the
 * end state after a delay. Start hides the element instantly and listens for its in and out finish
 * events. The out-finish handler raises OnOutAnimationFinished and then calls Destruct. The
 * in-finish handler repeats the layout fix and raises OnInAnimationFinished. The coroutines run on
 * the processor rather than on this object, so OnDestroy stops every one it still holds and
 * removes both listeners.
 */
using System;
using System.Collections;
using DoozyUI;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class DoozyUIPopupViewModel : PopupViewModel
    {
        protected AsyncProcessor _processor;

        public event Action OnOutAnimationFinished;
        public event Action OnInAnimationFinished;

        [Inject]
        private void Construct(AsyncProcessor processor)
        {
            _processor = processor;
        }
        protected virtual void Start()
        {
            // Hide(true) hides without animation, so the popup starts invisible until
            // doInAnimation shows it.
            _popupUIElement.Hide(true);

            _popupUIElement.OnOutAnimationsFinish.AddListener(handleOnOutAnimationFinished);
            _popupUIElement.OnInAnimationsFinish.AddListener(handleOnInAnimationFinished);
        }
        protected virtual void OnDestroy()
        {
            _popupUIElement.OnOutAnimationsFinish.RemoveListener(handleOnOutAnimationFinished);
            _popupUIElement.OnInAnimationsFinish.RemoveListener(handleOnInAnimationFinished);
            if (_processor != null)
            {
                if (_showCoroutine != null)
                {
                    _processor.StopCoroutine(_showCoroutine);
                }
                if (_fallbackShowCoroutine != null)
                {
                    _processor.StopCoroutine(_fallbackShowCoroutine);
                }
                if (_hideCoroutine != null)
                {
                    _processor.StopCoroutine(_hideCoroutine);
                }
                if (_fallbackHideCoroutine != null)
                {
                    _processor.StopCoroutine(_fallbackHideCoroutine);
                }
            }
        }

        protected override void doInAnimation()
        {
            _showCoroutine = _processor.StartCoroutine(showPopup());
            // The fallback fires after _inFallbackDelay (0.5 s by default). With a show delay of
            // 0.2 s, the real Show starts first and the fallback then finds the element visible
            // and does nothing. With a show delay above 0.5 s, the fallback shows the popup first.
            _fallbackShowCoroutine = _processor.StartCoroutine(fallbackShow());
        }
        private IEnumerator showPopup()
        {
            yield return new WaitForSeconds(_popupShowDelay);
            // A zero-second wait still resumes on a later frame, adding one frame after the
            // configured delay.
            yield return new WaitForSeconds(0);
            doLayoutFix();
            _popupUIElement.Show(false);
        }
        protected override void doOutAnimation()
        {
            _hideCoroutine = _processor.StartCoroutine(outPopup());
            // After _outFallbackDelay (1 s by default), the fallback runs the out-finish handler,
            // so Destruct is reached even if DoozyUI reports nothing.
            _fallbackHideCoroutine = _processor.StartCoroutine(fallbackDestruct());
        }
        private IEnumerator outPopup()
        {
            // The hide waits until the end of the current frame before starting.
            yield return new WaitForEndOfFrame();
            _popupUIElement.Hide(false);
        }

        private void handleOnOutAnimationFinished()
        {
            if (OnOutAnimationFinished != null)
            {
                OnOutAnimationFinished.Invoke();
            }
            // Destruct follows the event, so subscribers are notified while the popup still
            // exists.
            Destruct();
        }
        private void handleOnInAnimationFinished()
        {
            doLayoutFix();
            if (OnInAnimationFinished != null)
            {
                OnInAnimationFinished.Invoke();
            }
        }
        private IEnumerator fallbackShow()
        {
            yield return new WaitForSeconds(_inFallbackDelay);
            // Unity's overloaded equality makes this false once the object is destroyed, which
            // matters because the coroutine outlives it on the processor.
            if (this != null && gameObject != null)
            {
                // The fallback shows instantly only when the animated show has not made the
                // element visible, and it calls the in handler itself because no finish event
                // comes from an instant show.
                if (!_popupUIElement.isVisible)
                {
                    doLayoutFix();
                    _popupUIElement.Show(true);
                    handleOnInAnimationFinished();
                }
            }
        }
        private IEnumerator fallbackDestruct()
        {
            yield return new WaitForSeconds(_outFallbackDelay);
            if (this != null && gameObject != null)
            {
                handleOnOutAnimationFinished();
            }
        }
        private IEnumerator delayedLayoutFix(float delay)
        {
            yield return new WaitForSeconds(delay);
            doLayoutFix();
        }
        /// <summary>
        /// The canvas object is deactivated and reactivated, and then the canvas group is made
        /// interactable and raycast-blocking again.
        /// </summary>
        private void doLayoutFix()
        {
            _popupUIElement.Canvas.gameObject.SetActive(false);
            _popupUIElement.Canvas.gameObject.SetActive(true);
            _popupUIElement.CanvasGroup.interactable = true;
            _popupUIElement.CanvasGroup.blocksRaycasts = true;
        }

        [SerializeField] private UIElement _popupUIElement;
        [SerializeField] private float _popupShowDelay;

        [SerializeField] private float _outFallbackDelay = 1; // Measured in seconds.
        [SerializeField] private float _inFallbackDelay = 0.5f; // Measured in seconds.

        private Coroutine _showCoroutine;
        private Coroutine _fallbackShowCoroutine;
        private Coroutine _hideCoroutine;
        private Coroutine _fallbackHideCoroutine;
    }
}
