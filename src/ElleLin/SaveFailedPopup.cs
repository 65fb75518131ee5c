/*
 * Popup that reports a failed save and offers to retry or close. Callers pass both actions in the
 * construction data, and Start hooks them onto the retry event and the inherited close event. Show
 * holds back the in animation until no scene change and no additional scene load is in progress.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class SaveFailedPopup : DoozyUIPopupViewModel
	{
		public event Action OnTryAgain;
		
		public new class Factory : Zenject.PlaceholderFactory<ConstructionData, SaveFailedPopup>
		{
		}
		
		public class ConstructionData
		{
			public ConstructionData(Action onTryAgain, Action onClose)
			{
				OnTryAgain = onTryAgain;
				OnClose = onClose;
			}
			
			public Action OnTryAgain { get; private set; }
			public Action OnClose { get; private set; }
		}


		private ConstructionData _constructionData;
		private LoadingSceneDataRepository _loadingSceneDataRepository;


		[Inject]
		private void Construct(SaveFailedPopup.ConstructionData constructionData,
			LoadingSceneDataRepository loadingSceneDataRepository)
		{
			_constructionData = constructionData;
			_loadingSceneDataRepository = loadingSceneDataRepository;
		}

		protected override void Start()
		{
			base.Start();
			OnTryAgain += _constructionData.OnTryAgain;
			// OnClose is the base event that StartOutAnimation raises, so this action runs on
			// every close, including the close that follows a retry.
			OnClose += _constructionData.OnClose;
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnTryAgain -= _constructionData.OnTryAgain;
			OnClose -= _constructionData.OnClose;
		}

		public void CloseButtonCallback()
		{
			invokeOnCancel();
			StartOutAnimation();
		}
		
		public void TryAgainButtonCallback()
		{
			// Retry handlers run before the out animation, so they fire ahead of the close action.
			InvokeOnTryAgain();
			StartOutAnimation();
		}

		private void InvokeOnTryAgain()
		{
			if (OnTryAgain != null)
			{
				OnTryAgain.Invoke();
			}
		}

		public override string GetIdentifier()
		{
			return "SaveFailedPopup";
		}

		
		public void Show()
		{
			StartCoroutine(ShowAsync());
		}

		private IEnumerator ShowAsync()
		{
			yield return new WaitUntil(() => { return !_loadingSceneDataRepository.Data.ChangingScene && !_loadingSceneDataRepository.Data.AdditionalSceneLoading; });
			// Yields once more after both loading flags clear, then starts the in animation.
			yield return new WaitForSeconds(0f);
			StartInAnimation();
		}
		
		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}
	}
}
