/*
 * Drives a popup's show and hide through a DoozyUI UIElement, with timed fallbacks in case the
 * element's animation-finished events are late. Showing starts two coroutines on the shared
 * AsyncProcessor: one shows the element after the configured delay, and the other force-shows it
 * after the in fallback delay if it is still not visible. Hiding hides the element at end of frame
 * and, after the out fallback delay, runs the out-finished handling, which raises the event and
 * destroys the popup base. OnDestroy stops whichever of these coroutines were started.
 */
using System;
using System.Collections;
using DoozyUI;
using CalraNex;
using UnityEngine;
using UnityEngine.Events;

namespace ElleLin
{
	public abstract class BasicDoozyUIPopupViewModel : BasicPopupViewModel
	{
		public event Action OnOutAnimationFinished;
		public event Action OnInAnimationFinished;

		protected AsyncProcessor _processor;

		[SerializeField] private UIElement _popupUIElement = default;
		[SerializeField] private float _popupShowDelay = default;
		[SerializeField] private float _outFallbackDelay = 1f;
		[SerializeField] private float _inFallbackDelay = .5f;

		private Coroutine _showCoroutine;
		private Coroutine _fallbackShowCoroutine;
		private Coroutine _hideCoroutine;
		private Coroutine _fallbackHideCoroutine;

		[Zenject.Inject]
		private void Construct(AsyncProcessor processor)
		{
			_processor = processor;
		}

		protected virtual void Start()
		{
			// Hidden instantly at start, so the popup stays invisible until doInAnimation shows
			// it.
			_popupUIElement.Hide(true);
			_popupUIElement.OnOutAnimationsFinish.AddListener(handleOnOutAnimationFinished);
			_popupUIElement.OnInAnimationsFinish.AddListener(handleOnInAnimationFinished);
		}

		protected virtual void OnDestroy()
		{
			_popupUIElement.OnOutAnimationsFinish.RemoveListener(handleOnOutAnimationFinished);
			_popupUIElement.OnInAnimationsFinish.RemoveListener(handleOnInAnimationFinished);
			if(_processor != null) {
				if(_showCoroutine != null) 
					_processor.StopCoroutine(_showCoroutine);
				if(_fallbackShowCoroutine != null)
					_processor.StopCoroutine(_fallbackShowCoroutine);
				if(_hideCoroutine != null)
					_processor.StopCoroutine(_hideCoroutine);
				if(_fallbackHideCoroutine != null)
					_processor.StopCoroutine(_fallbackHideCoroutine);
			}
		}

		protected override void doInAnimation()
		{
			// Both coroutines start together. fallbackShow does nothing if the element is already
			// visible by then.
			_showCoroutine = _processor.StartCoroutine(showPopup());
			_fallbackShowCoroutine = _processor.StartCoroutine(fallbackShow());
		}

		private IEnumerator showPopup()
		{
			yield return new WaitForSeconds(_popupShowDelay);
			// The zero-second wait adds at least one more frame before the layout fix and the
			// animated show.
			yield return new WaitForSeconds(0f);
			doLayoutFix();
			_popupUIElement.Show(false);
		}

		protected override void doOutAnimation()
		{
			_hideCoroutine = _processor.StartCoroutine(outPopup());
			_fallbackHideCoroutine = _processor.StartCoroutine(fallbackDestruct());
		}

		private IEnumerator outPopup()
		{
			yield return new WaitForEndOfFrame();
			_popupUIElement.Hide(false);
		}

		private void handleOnOutAnimationFinished()
		{
			if (OnOutAnimationFinished != null)
				OnOutAnimationFinished();
			Destruct();
		}

		private void handleOnInAnimationFinished()
		{
			doLayoutFix();
			if (OnInAnimationFinished != null)
				OnInAnimationFinished();
		}

		private IEnumerator fallbackShow()
		{
			yield return new WaitForSeconds(_inFallbackDelay);
			if (this != null && gameObject != null) {
				if (!_popupUIElement.isVisible) {
					doLayoutFix();
					_popupUIElement.Show(true);
					handleOnInAnimationFinished();
				}
			}
		}

		private IEnumerator fallbackDestruct()
		{
			// Runs the out-finished handling after the delay. The this != null check uses Unity's
			// destroyed-object comparison, so nothing runs once this component has been destroyed.
			yield return new WaitForSeconds(_outFallbackDelay);
			if (this != null && gameObject != null)
				handleOnOutAnimationFinished();
		}

		private IEnumerator delayedLayoutFix(float delay)
		{
			yield return new WaitForSeconds(delay);
			doLayoutFix();
		}

		private void doLayoutFix()
		{
			// Switches the canvas object off and back on, then makes the canvas group interactable
			// and raycast-blocking. Both show paths and the in-finished handler use this.
			_popupUIElement.Canvas.gameObject.SetActive(false);
			_popupUIElement.Canvas.gameObject.SetActive(true);
			_popupUIElement.CanvasGroup.interactable = true;
			_popupUIElement.CanvasGroup.blocksRaycasts = true;
		}
	}
}
