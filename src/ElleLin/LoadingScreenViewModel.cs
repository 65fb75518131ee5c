/*
 * Shows the state of the shared LoadingSceneData on screen. The progress canvas and camera are
 * visible while a scene change runs, the blocker canvas while an additional scene loads, and the
 * text and bar follow LoadingProgress. Construct hides everything first and then registers the
 * observers, so the observers are active from injection on; OnDestroy removes them. During a scene
 * change, Update recomputes the progress every frame from the loading operations and writes it
 * back into the shared data.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class LoadingScreenViewModel : MonoBehaviour
	{
		private LoadingSceneData _loadingSceneData;
		[SerializeField] private RectTransform _progressBar;
		[SerializeField] private TextMeshProUGUI _progressText;
		[SerializeField] private Canvas _progressBarLoadingScreen;
		[SerializeField] private Canvas _blockerScreen;
		[SerializeField] private Camera _camera;

		[Inject]
		public void Construct(LoadingSceneDataRepository loadingSceneDataRepository)
		{
			_loadingSceneData = loadingSceneDataRepository.Data;
			initView();
			initObserver();
		}

		private void initView()
		{
			showProgressBarLoadingScreen(false);
			_blockerScreen.gameObject.SetActive(false);
		}

		void initObserver()
		{
			_loadingSceneData.addObserver(LoadingSceneData.ObservableOptions.ChangingScene, handleChangingSceneChange);
			_loadingSceneData.addObserver(LoadingSceneData.ObservableOptions.AdditionalSceneLoading, handleAdditionalLoadingChange);
			_loadingSceneData.addObserver(LoadingSceneData.ObservableOptions.LoadingProgress, handleProgressChanged);
		}

		void OnDestroy()
		{
			_loadingSceneData.removeObserver(LoadingSceneData.ObservableOptions.ChangingScene, handleChangingSceneChange);
			_loadingSceneData.removeObserver(LoadingSceneData.ObservableOptions.AdditionalSceneLoading, handleAdditionalLoadingChange);
			_loadingSceneData.removeObserver(LoadingSceneData.ObservableOptions.LoadingProgress, handleProgressChanged);
		}

		public void Update()
		{
			if (_loadingSceneData.ChangingScene)
			{
				calculateProgress();
			}
		}

		private void handleChangingSceneChange()
		{
			showProgressBarLoadingScreen(_loadingSceneData.ChangingScene);
		}

		private void handleAdditionalLoadingChange()
		{
			_blockerScreen.gameObject.SetActive(_loadingSceneData.AdditionalSceneLoading);
		}

		void handleProgressChanged()
		{
			// LoadingProgress is a 0 to 1 fraction. For example, 0.456 becomes 46 and is shown as
			// "46%".
			_progressText.text = string.Format(Mathf.RoundToInt(_loadingSceneData.LoadingProgress * 100.0F) + "{0}", "%");
			// The bar's width comes from anchorMax.x. Setting sizeDelta to 1,1 keeps the bar's
			// size tied to its anchors.
			_progressBar.anchorMax = new Vector2(_loadingSceneData.LoadingProgress, 1f);
			_progressBar.sizeDelta = new Vector2(1f, 1f);
		}

		void showProgressBarLoadingScreen(bool show)
		{
			_progressBarLoadingScreen.gameObject.SetActive(show);
			// The camera is switched together with the progress canvas.
			_camera.gameObject.SetActive(show);
		}

		void calculateProgress()
		{
			// With no handled operations, the method returns early and LoadingProgress keeps its
			// previous value.
			if (_loadingSceneData.HandledLoadingOperations.Count == 0)
			{
				return;
			}

			float handledProgress = 0;
			foreach (AsyncOperation op in _loadingSceneData.HandledLoadingOperations)
			{
				// A finished operation counts as a full 1 whatever progress it reports.
				handledProgress = handledProgress + (op.isDone ? 1f : op.progress);
			}
			// The sum is divided by the number of scene loading operations, not handled ones. For
			// example, one finished op plus one at 0.5 over 4 scene operations gives 1.5 / 4 =
			// 0.375.
			_loadingSceneData.LoadingProgress = handledProgress / _loadingSceneData.SceneLoadingOperations.Count;
		}
	}
}
