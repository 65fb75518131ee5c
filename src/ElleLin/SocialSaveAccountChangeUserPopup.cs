/*
 * Popup that asks the user to confirm an account change, with an OK button and a close button.
 * Start wires the caller's OK action to OnOk and the caller's close action to the cancel event.
 * The close action therefore runs only when cancel is raised, which the close button does.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class SocialSaveAccountChangeUserPopup : BasicDoozyUIPopupViewModel
	{
		public event Action OnOk;
		
		public new class Factory : Zenject.PlaceholderFactory<ConstructionData, SocialSaveAccountChangeUserPopup>
		{
		}
		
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


		private ConstructionData _constructionData;


		[Inject]
		private void Construct(SocialSaveAccountChangeUserPopup.ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		protected override void Start()
		{
			base.Start();
			OnOk += _constructionData.OnOk;
			OnCancel += _constructionData.OnClose;
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnOk -= _constructionData.OnOk;
			OnCancel -= _constructionData.OnClose;
		}

		public void CloseButtonCallback()
		{
			invokeOnCancel();
			StartOutAnimation();
		}
		
		public void OkButtonCallback()
		{
			// OK handlers run first and then the popup animates out; this path does not raise the
			// cancel event.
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
		
		public void Show()
		{
			StartCoroutine(ShowAsync());
		}

		private IEnumerator ShowAsync()
		{
			// The zero-second wait still moves the in animation to a later frame.
			yield return new WaitForSeconds(0f);
			StartInAnimation();
		}
	}
}
