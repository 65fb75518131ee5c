/*
 * Drives the token for a town that is being built: a countdown and progress bar toward the finish
 * time, a button that offers to reduce the build time, and a finish button that appears once
 * building can be completed. SetTownData caches the configured build duration, draws the timer
 * once and wires the data and button listeners. Show switches between the two button groups and
 * starts a repeating timer update on the shared AsyncProcessor. Selection finishes the build when
 * it is ready and otherwise opens the reduce-time popup, and both paths are gated by the blockable
 * service.
 */
namespace ElleLin {
	using System;
	using System.ComponentModel;
	using System.Collections;
	using Zenject;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Teldator.Config;
	using CalraNex;

	public class TownUnderConstructionViewModel : TownTokenViewModel {

		[SerializeField] private Animator _tokenAnimator;
		[SerializeField] private Animator _uIAnimator;
		[SerializeField] private TextMeshProUGUI _buildTimer;
		[SerializeField] private Button _buildingButton;
		[SerializeField] private Button _finishBuildingButton;
		[SerializeField] private RectTransform _buildingButtonContainer;
		[SerializeField] private ProgressBar _buildTimeProgressBar;
		[SerializeField] private float _timeBetweenTimerUpdates = 0.5f;

		private TimeFormattingService _timeFormattingService;
		private RegionTownsService _regionTownService;
		private PopupHandler _popupHandler;
		private PopupCreationService _popupCreationService;
		private RegionTownViewModelBlockableService _blockableService;
		private UnlockConditionsTemplateRepository _unlockConditions;
		private Condition _unlockBuildInstantlyButtonCondition;
		private ConfigService _configService;
		private AsyncProcessor _processor;

		[Inject]
		public void Construct(TimeFormattingService timeFormattingService, RegionTownsService regionTownService, PopupHandler popupHandler, SceneLoadingService sceneHandler, PopupCreationService popupCreationService, RegionTownViewModelBlockableService blockableService, UnlockConditionsTemplateRepository unlockConditions, ConfigService configService, AsyncProcessor processor) {
			this._timeFormattingService = timeFormattingService;
			this._regionTownService = regionTownService;
			this._popupHandler = popupHandler;
			this._popupCreationService = popupCreationService;
			this._blockableService = blockableService;
			this._unlockConditions = unlockConditions;
			this._configService = configService;
			this._processor = processor;
		}

		//-----------------------------------------------------------------------

		private void Start() {
			// Without a configured condition, the reduce-time button is always shown; with one,
			// the button stays hidden until the condition is fulfilled.
			this._unlockBuildInstantlyButtonCondition = this._unlockConditions.GetUnlockConditionByUnlockConditionType(UnlockConditionType.BuildTownInstantlyButton);

			if (this._unlockBuildInstantlyButtonCondition != null) {
				if (!this._unlockBuildInstantlyButtonCondition.ConditionFulfilled) {
					// Subscribes only while the condition is unfulfilled;
					// checkActivateBuildInstantlyButton removes itself after the first change.
					this._unlockBuildInstantlyButtonCondition.OnConditionFulfilledChange += this.checkActivateBuildInstantlyButton;
				}
				this._buildingButton.gameObject.SetActive(this._unlockBuildInstantlyButtonCondition.ConditionFulfilled);
			} else {
				this._buildingButton.gameObject.SetActive(true);
			}
		}

		private TownData _townData;

		public override void Hide(bool immediately = false) {
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", false);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", false);
			base.StopAllCoroutines();
		}

		public override void SetTownData(TownData data) {
			this._townData = data;
			// The build duration in seconds, cached for the progress ratio in updateBuildTimer.
			this._builtTime = this._configService.TownTemplateBuildTime(this._townData);
			this.updateBuildTimer();
			this.checkFinishBuildingPossible();
			// Registered after the immediate check, so later changes of ReadyToFinishBuilding
			// switch the buttons.
			this._townData.TownBuildData.PropertyChanged += this.checkFinishBuildingPossible;
			this._finishBuildingButton.onClick.AddListener(this.finishBuildingTown);
			this._buildingButton.onClick.AddListener(this.onUnderConstructionButtonPressed);
		}

		public override void Show(bool immediately = false) {
			this.gameObject.SetActive(true);
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", true);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", true);
			// The coroutine runs on the AsyncProcessor rather than on this component, so it keeps
			// ticking while this object is hidden or inactive and ends on its own once
			// ReadyToFinishBuild is true; OnDestroy stops the latest one through the processor.
			this._timerUpdateRoutine = this._processor.StartCoroutine(this.updateBuildTimerCoroutine());
			// Exactly one of the finish button and the reduce-time container is visible, chosen by
			// ReadyToFinishBuild.
			this._finishBuildingButton.gameObject.SetActive(this._townData.TownBuildData.ReadyToFinishBuild);
			this._buildingButtonContainer.gameObject.SetActive(!this._townData.TownBuildData.ReadyToFinishBuild);
		}

		//-----------------------------------------------------------------------

		private void OnDestroy() {
			base.StopAllCoroutines();
			if (this._townData != null) {
				this._townData.TownBuildData.PropertyChanged -= this.checkFinishBuildingPossible;
			}

			if (this._unlockBuildInstantlyButtonCondition != null) {
				this._unlockBuildInstantlyButtonCondition.OnConditionFulfilledChange -= this.checkActivateBuildInstantlyButton;
			}

			// The handle is null if Show never ran.
			if (this._timerUpdateRoutine != null && this._processor != null) {
				this._processor.StopCoroutine(_timerUpdateRoutine);
			}
		}

		public override void OnSelection() {
			base.OnSelection();
			if (!this._blockableService.IsRegionTownViewModelSelectable(this._townData)) {
				return;
			}

			// A ready build finishes straight away; otherwise the reduce-time popup opens, and
			// that path repeats the blockable check.
			if (this._townData.TownBuildData.ReadyToFinishBuild) {
				this._regionTownService.FinishBuildingTown(this._townData);
			} else {
				this.onUnderConstructionButtonPressed();
			}
		}

		private void checkActivateBuildInstantlyButton() {
			// One-shot: after the first change, the button matches the condition and the handler
			// unsubscribes.
			this._buildingButton.gameObject.SetActive(this._unlockBuildInstantlyButtonCondition.ConditionFulfilled);
			this._unlockBuildInstantlyButtonCondition.OnConditionFulfilledChange -= this.checkActivateBuildInstantlyButton;
		}

		//-----------------------------------------------------------------------

		private Coroutine _timerUpdateRoutine;
		private double _builtTime;

		private IEnumerator updateBuildTimerCoroutine() {
			// Ends once the build is ready to finish, and updates every _timeBetweenTimerUpdates
			// seconds, 0.5 by default.
			while (!this._townData.TownBuildData.ReadyToFinishBuild) {
				this.updateBuildTimer();
				yield return new WaitForSeconds(this._timeBetweenTimerUpdates);
			}
		}

		private void updateBuildTimer() {
			TimeSpan time = this._townData.TownBuildData.TimeTownBuildingIsFinished - TimeSyncService.Instance.Now;
			// Progress is elapsed time over total time: a 600 s build with 150 s left gives (600 -
			// 150) / 600 = 0.75, and an overdue build gives more than 1, which is clamped to 1.
			this._buildTimeProgressBar.Progress = Mathf.Clamp01((float)((this._builtTime - time.TotalSeconds) / this._builtTime));

			// Past the finish time, the countdown label is hidden instead of showing a negative
			// span.
			if (time.TotalSeconds >= 0) {
				this._buildTimer.gameObject.SetActive(true);
				this._buildTimer.text = this._timeFormattingService.FormatTime(time, true);
			} else {
				this._buildTimer.gameObject.SetActive(false);
			}
		}

		private void checkFinishBuildingPossible(object obj, PropertyChangedEventArgs args) {

			// Only the ready-to-finish flag matters here.
			if (args.PropertyName != TownBuildData.ObservableOptions.ReadyToFinishBuilding) {
				return;
			}
			this.checkFinishBuildingPossible();
		}

		private void checkFinishBuildingPossible() {
			// Only switches toward the finish state; if the flag goes back to false, the buttons
			// stay as they are.
			if (!this._townData.TownBuildData.ReadyToFinishBuild) {
				return;
			}
			this._finishBuildingButton.gameObject.SetActive(true);
			this._buildingButtonContainer.gameObject.SetActive(false);
		}

		private void onUnderConstructionButtonPressed() {
			if (!this._blockableService.IsRegionTownViewModelSelectable(this._townData)) {
				return;
			}

			// opens the popup that offers to reduce build time
			this._popupHandler.RequestDisplayPopup(this._popupCreationService.CreateReduceBuildTimePopup(this._townData));
		}

		private void finishBuildingTown() {
			if (!this._blockableService.IsRegionTownViewModelSelectable(this._townData)) {
				return;
			}

			// Tapping finish before the build is ready does nothing.
			if (this._townData.TownBuildData.ReadyToFinishBuild) {
				this._regionTownService.FinishBuildingTown(this._townData);
			}
		}
	}
}
