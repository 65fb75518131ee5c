/*
 * Base behaviour for popups. Starting the in or out animation first raises OnShow or OnClose, then
 * hands off to the subclass. Destruct raises OnDestruct after destroying the popup base object.
 * Every frame with a key press, it checks the back-key codes from the injected settings and starts
 * the out animation on the first one pressed.
 */
using System;
using Zenject;
using UnityEngine;

namespace ElleLin
{
	public abstract class BasicPopupViewModel : MonoBehaviour
	{
		public event Action OnShow;
		public event Action OnClose;
		public event Action OnDestruct;
		public event Action OnCancel;

		[SerializeField] private GameObject _popupBase;

		private BackActionService.Settings _backSettings;

		[Inject]
		private void Construct(BackActionService.Settings backSettings)
		{
			_backSettings = backSettings;
		}

		public void StartInAnimation()
		{
			if (OnShow != null)
				OnShow();

			doInAnimation();
		}

		public void StartOutAnimation()
		{
			if (OnClose != null)
				OnClose();

			doOutAnimation();
		}

		protected void Destruct()
		{
			Destroy(_popupBase);
			if (OnDestruct != null)
				OnDestruct();
		}

		private void Update()
		{
			if(!Input.anyKeyDown) return;
			foreach(var keyCode in _backSettings.BackActionKeyCodes) {
				if(Input.GetKeyDown(keyCode)) {
					StartOutAnimation();
					return;
				}
			}
		}

		protected void invokeOnCancel()
		{
			if(OnCancel != null)
				OnCancel();
		}

		protected abstract void doInAnimation();

		protected abstract void doOutAnimation();
	}
}
