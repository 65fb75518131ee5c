/*
 * Tells the user about a device mismatch and waits for confirmation. Show delays the in animation
 * until no scene change or additional scene load is in progress. The OK callback runs the caller's
 * action and then closes the popup.
 */
using System;
using CalraNex;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class DeviceMismatchPopup : DoozyUIPopupViewModel
	{
		public class Factory : PlaceholderFactory<ConstructionData, DeviceMismatchPopup> {}

		public class ConstructionData
		{
			public ConstructionData(Action OnOK)
			{
				this.OnOK = OnOK;
			}

			public Action OnOK { get; private set; }
		}

		public event Action OnOK;

		private ConstructionData _constructionData;
		private LoadingSceneDataRepository _loadingSceneDataRepository;

		[Inject]
		private void Construct(ConstructionData constructionData, LoadingSceneDataRepository loadingSceneDataRepository)
		{
			_constructionData = constructionData;
			_loadingSceneDataRepository = loadingSceneDataRepository;
		}

		protected override void Start()
		{
			base.Start();
			// The caller's action is added to OnOK in Start and removed in OnDestroy, so pressing
			// OK invokes it along with any other subscribers.
			OnOK += _constructionData.OnOK;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			OnOK -= _constructionData.OnOK;
		}

		public void OkButtonCallback()
		{
			InvokeOk();
			StartOutAnimation();
		}

		private void InvokeOk()
		{
			if(OnOK != null)
				OnOK();
		}
		
		public override string GetIdentifier()
		{
			return "DeviceMismatchPopup";
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}

		public void Show()
		{
			StartCoroutine(ShowAsync());
		}

		private System.Collections.IEnumerator ShowAsync()
		{
			yield return new UnityEngine.WaitUntil(() => !_loadingSceneDataRepository.Data.ChangingScene && !_loadingSceneDataRepository.Data.AdditionalSceneLoading);
			// Waits at least one more frame after loading ends before animating in.
			yield return new UnityEngine.WaitForSeconds(0f);
			StartInAnimation();
		}
	}
}
