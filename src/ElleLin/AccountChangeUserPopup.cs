/*
 * Shows a popup whose OK and close buttons call back into code supplied through an injected
 * ConstructionData, and then plays the popup's out animation. Start copies those callbacks onto
 * the popup's events and OnDestroy removes them, so injection must run before Start. Show does not
 * animate right away: it starts a coroutine that waits before calling StartInAnimation.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class AccountChangeUserPopup : DoozyUIPopupViewModel
	{
		public event Action OnOk;

		private ConstructionData _constructionData;
		
		[Inject]
		private void Construct(ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		protected override void Start()
		{
			base.Start();

			// Adding the callback to the event, not calling it directly, lets OnDestroy take
			// exactly this delegate off again.
			OnOk += _constructionData.OnOk;
			OnClose += _constructionData.OnClose;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			OnOk -= _constructionData.OnOk;
			OnClose -= _constructionData.OnClose;
		}

		public void CloseButtonCallback()
		{
			invokeOnCancel();
			StartOutAnimation();
		}

		public void OkButtonCallback()
		{
			// The callback runs before the out animation starts, so it sees the popup still open.
			InvokeOnOk();
			StartOutAnimation();
		}

		private void InvokeOnOk()
		{
			if (OnOk != null)
			{
				OnOk.Invoke();
			}
		}
		
		public override string GetIdentifier()
		{
			return "AccountChangeUserPopup";
		}

		public void Show()
		{
			// delay wait one frame in case the object was deactivated
			StartCoroutine(ShowAsync());
		}

		IEnumerator ShowAsync()
		{
			// A zero-second WaitForSeconds still suspends the coroutine until a later frame before
			// the animation starts.
			yield return new WaitForSeconds(0);
			StartInAnimation();
		}
		
		protected override Action getBackAction()
		{
			// The back action only plays the out animation, so neither the OK callback nor the
			// close callback runs on back.
			return StartOutAnimation;
		}

		public class Factory : PlaceholderFactory<ConstructionData, AccountChangeUserPopup>
		{ }
		
		public class ConstructionData
		{
			public ConstructionData(Action onOk, Action onClose)
			{
				OnOk = onOk;
				OnClose = onClose;
			}

			public Action OnOk { get; private set; }
			public Action OnClose { get; private set; }
		}
	}
}
