using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	/// <summary>
	/// Asks to restart the app as the user just logged in. Restart closes the popup and runs the
	/// restart callback; cancel, close and the back key close it and run the cancel callback.
	/// </summary>
	public class LoginServiceRestartPopup : DoozyUIPopupViewModel
	{
		public class Factory : PlaceholderFactory<ConstructionData, LoginServiceRestartPopup> { }

		public class ConstructionData
		{
			public ConstructionData(Action onRestart, Action onCancel)
			{
				OnRestart = onRestart;
				OnCancel = onCancel;
			}

			public Action OnRestart { get; private set; }
			public Action OnCancel { get; private set; }
		}

		private ConstructionData _constructionData;

		[SerializeField] private AnimatedButton _restartButton;
		[SerializeField] private AnimatedButton _cancelButton;
		[SerializeField] private AnimatedButton _closeButton;

		[Inject]
		private void Construct(ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		protected override void Start()
		{
			base.Start();
			OnCancel += _constructionData.OnCancel;
			_restartButton.OnClick += restart;
			_cancelButton.OnClick += cancel;
			_closeButton.OnClick += cancel;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnCancel -= _constructionData.OnCancel;
			_restartButton.OnClick -= restart;
			_cancelButton.OnClick -= cancel;
			_closeButton.OnClick -= cancel;
		}

		/// <summary>
		/// The popup closes first, so its back action is gone before the app restarts.
		/// </summary>
		private void restart()
		{
			StartOutAnimation();
			if (_constructionData.OnRestart != null)
				_constructionData.OnRestart();
		}

		private void cancel()
		{
			invokeOnCancel();
			StartOutAnimation();
		}

		public override string GetIdentifier()
		{
			return "LoginServiceRestartPopup";
		}

		protected override Action getBackAction()
		{
			return cancel;
		}
	}
}
