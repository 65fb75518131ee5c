using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	/// <summary>
	/// Tells that the login with another user id and PIN failed. Closing it in any way (the OK or
	/// close button, the back key) runs the close callback passed in at construction.
	/// </summary>
	public class LoginServiceFailedPopup : DoozyUIPopupViewModel
	{
		public class Factory : PlaceholderFactory<ConstructionData, LoginServiceFailedPopup> { }

		public class ConstructionData
		{
			public ConstructionData(Action onClose)
			{
				OnClose = onClose;
			}

			public Action OnClose { get; private set; }
		}

		private ConstructionData _constructionData;

		[SerializeField] private AnimatedButton _okButton;
		[SerializeField] private AnimatedButton _closeButton;

		[Inject]
		private void Construct(ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		protected override void Start()
		{
			base.Start();
			OnClose += _constructionData.OnClose;
			_okButton.OnClick += StartOutAnimation;
			_closeButton.OnClick += StartOutAnimation;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnClose -= _constructionData.OnClose;
			_okButton.OnClick -= StartOutAnimation;
			_closeButton.OnClick -= StartOutAnimation;
		}

		public override string GetIdentifier()
		{
			return "LoginServiceFailedPopup";
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}
	}
}
