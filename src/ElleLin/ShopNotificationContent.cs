/*
 * Base for shop notification panels. OnEnable refreshes the view before adding observers, and
 * OnDisable removes them. Subclasses extend the observer hooks and call the base versions. A
 * pointer-down outside _base invokes CloseContent.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public abstract class ShopNotificationContent : MonoBehaviour
	{
		[SerializeField] protected RectTransform _base;

		/// <summary>
		/// The owner must assign this before any close can happen; invoking it while null throws
		/// NullReferenceException.
		/// </summary>
		public Action CloseContent;

		protected InputHandler _inputHandler;

		[Inject]
		void Construct(InputHandler inputHandler)
		{
			_inputHandler = inputHandler;
		}

		protected virtual void OnEnable()
		{
			// The view is built before observers are added, so handlers never run against a view
			// that has not been drawn.
			updateView();
			initObserver();
		}

		protected virtual void initObserver()
		{
			_inputHandler.addObserver(InputHandler.ObservableOptions.SelectionPointerDownPosition, handleSelectionChange);
		}

		protected virtual void OnDisable()
		{
			removeObserver();
		}

		protected virtual void removeObserver()
		{
			_inputHandler.removeObserver(InputHandler.ObservableOptions.SelectionPointerDownPosition, handleSelectionChange);
		}

		protected virtual void handleSelectionChange()
		{
			if (!RectTransformUtility.RectangleContainsScreenPoint(_base, _inputHandler.SelectionPointerDownPosition))
			{
				CloseContent.Invoke();
			}
		}

		protected abstract void updateView();
		public abstract ShopNotificationContentType GetDataType();
		public abstract void UpdateData(ConstructionData data);

		public class ConstructionData
		{
			public ShopNotificationContentType Type;
		}
	}
}
