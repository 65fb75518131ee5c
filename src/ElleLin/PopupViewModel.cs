/*
 * Base for popups that ties showing and hiding to a shared back-action service and to public
 * lifecycle events. Subclasses supply the in and out animations and the back action.
 * StartInAnimation registers that action before the in animation runs, and StartOutAnimation
 * withdraws it before the out animation runs. Destruct removes the popup's root object and then
 * notifies listeners.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public abstract class PopupViewModel : MonoBehaviour, IIdentifiable
	{
		public event Action OnShow;
		public event Action OnClose;
		public event Action OnDestruct;
		public event Action OnCancel;

		private BackActionService _backActionService;
		
		[SerializeField] private GameObject _popupBase;

		protected abstract void doInAnimation();
		protected abstract void doOutAnimation();
		/// <summary>
		/// Subclasses here return StartOutAnimation, and each call builds a new delegate. C#
		/// delegates for the same method and instance compare equal, so the check and removal in
		/// StartOutAnimation can match the delegate that was registered on show.
		/// </summary>
		protected abstract Action getBackAction();
		/// <summary>
		/// Defaults to the runtime class name, such as "SaveFailedPopup", unless a subclass
		/// overrides it.
		/// </summary>
		public virtual string GetIdentifier() => GetType().Name;

		
		[Inject]
		protected void Construct(BackActionService backActionService)
		{
			_backActionService = backActionService;
		}
		
		public void StartInAnimation()
		{
			_backActionService.AddBackAction(getBackAction());

			if (OnShow != null)
			{
				OnShow.Invoke();
			}

			doInAnimation();
		}

		public void StartOutAnimation()
		{
			if (_backActionService.HasBackActionRegisted(getBackAction()))
			{
				_backActionService.RemoveBackAction(getBackAction());
			}

			if (OnClose != null)
			{
				OnClose.Invoke();
			}

			doOutAnimation();
		}

		protected void Destruct()
		{
			Destroy(_popupBase);

			if (OnDestruct != null)
			{
				OnDestruct.Invoke();
			}
		}

		protected void invokeOnCancel()
		{
			if (OnCancel != null)
			{
				OnCancel.Invoke();
			}
		}
	}
}
