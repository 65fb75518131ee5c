/*
 * Drives the token for an empty building space the player can reach: it shows the build time and
 * cost, plus a padlock and flag that reflect whether there is enough currency, and it handles taps
 * by starting construction or opening a popup. SetTownData reads config values and subscribes to
 * kingdom level changes and to the town's build data, and OnDestroy undoes both along with the
 * button listener. Every refresh of the build state goes through checkTownBuildable(bool), which
 * reads EnoughCurrencyToBuild again, so the two notification paths only decide when to redraw.
 */
namespace ElleLin {
	using System;
	using Zenject;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using System.ComponentModel;
	using Teldator.Config;

	public class ReachableTownBuildingSpaceViewModel : TownTokenViewModel {

		private RegionTownsService _regionTownService;
		private PopupHandler _popupHandler;
		private TimeFormattingService _timeFormattingService;
		private PopupCreationService _popupCreationService;
		private RegionTownViewModelBlockableService _blockableService;
		private UnlockConditionsTemplateRepository _unlockConditions;
		private ConfigService _configService;

		[SerializeField] private Animator _tokenAnimator;
		[SerializeField] private Animator _uIAnimator;
		[SerializeField] private Image _padLockImage;
		[SerializeField] private Sprite _padlockClosedSprite;
		[SerializeField] private Sprite _padlockOpenSprite;
		[SerializeField] private Color _padlockClosedColor = Color.red;
		[SerializeField] private Color _padlockOpenColor = Color.white;
		[SerializeField] private TextMeshProUGUI _leveNeededToBuildText;
		[SerializeField] private Color _buildingEnabledTextColor = Color.white;
		[SerializeField] private Color _buildingDisabledTextColor = Color.red;
		[SerializeField] private TextMeshProUGUI _buildTimeText;
		[SerializeField] private CanvasGroup _uiCanvasGroup;
		[SerializeField] private Button _buildButton;

		[Inject]
		private void Construct(RegionTownsService regionTownService, PopupHandler popupHandler, TimeFormattingService timeFormattingService, PopupCreationService popupCreationService, RegionTownViewModelBlockableService blockableService, UnlockConditionsTemplateRepository unlockConditions, ConfigService configService) {
			this._regionTownService = regionTownService;
			this._popupHandler = popupHandler;
			this._timeFormattingService = timeFormattingService;
			this._popupCreationService = popupCreationService;
			this._blockableService = blockableService;
			this._unlockConditions = unlockConditions;
			this._configService = configService;
		}

		//-----------------------------------------------------------------------

		private TownData _townData;

		//-----------------------------------------------------------------------

		public override void Hide(bool immediately = false) {
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", false);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", false);
		}

		public override void Show(bool immediately = false) {
			this.gameObject.SetActive(true);
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", true);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", true);
		}

		//-----------------------------------------------------------------------

		private Condition _unlockBuildPopupCondition;

		public void Start() {
			// May be null when no condition of this type is configured; onTap treats null the same
			// as fulfilled.
			this._unlockBuildPopupCondition = this._unlockConditions.GetUnlockConditionByUnlockConditionType(UnlockConditionType.RealyWantToBuildTownPopup);
			this._buildButton.onClick.AddListener(this.onTap);
		}

		public void OnDestroy() {
			// The subscriptions exist only after SetTownData, so they are removed only when data
			// was set.
			if (this._townData != null) {
				this._townData.DataParent.ParentData.removeObserver(KingdomData.ObservableOptions.Level, this.checkTownBuildable);
				this._townData.TownBuildData.PropertyChanged -= this.checkTownBuildable;
			}
			this._buildButton.onClick.RemoveListener(this.onTap);
		}

		private void checkTownBuildable(object obj, PropertyChangedEventArgs args) {
			// Other build-data properties are ignored, because only the currency flag changes how
			// this token looks.
			if (args.PropertyName != TownBuildData.ObservableOptions.EnoughCurrencyToBuild) {
				return;
			}
			this.checkTownBuildable();
		}

		/// <summary>
		/// The parameterless form matches the Action signature the kingdom level observer expects,
		/// and it forwards with immediately set to false so the flag animates.
		/// </summary>
		private void checkTownBuildable() {
			this.checkTownBuildable(false);
		}

		private void checkTownBuildable(bool immediately = false) {
			// The sprite, the padlock colour and the cost text colour all switch together between
			// their open and closed variants.
			this._padLockImage.sprite = this._townData.TownBuildData.EnoughCurrencyToBuild ? this._padlockOpenSprite : this._padlockClosedSprite;
			this._padLockImage.color = this._townData.TownBuildData.EnoughCurrencyToBuild ? this._padlockOpenColor : this._padlockClosedColor;
			this._leveNeededToBuildText.color = this._townData.TownBuildData.EnoughCurrencyToBuild ? this._buildingEnabledTextColor : this._buildingDisabledTextColor;
			this._tokenAnimator.SetBool("ShowFlag", this._townData.TownBuildData.EnoughCurrencyToBuild);
			this._tokenAnimator.SetBool("FlagImmediately", immediately);
		}

		public override void SetTownData(TownData data) {
			this._townData = data;
			// The build time comes from config in seconds, keyed by the region ID as a string and
			// the location ID; a value of 5400 becomes a TimeSpan of 1:30:00 before it is
			// formatted.
			this._buildTimeText.text = this._timeFormattingService.FormatTime(TimeSpan.FromSeconds(this._configService.TownTemplateBuildTime(this._townData.DataParent.RegionID.ToString(), this._townData.LocationID)), true);
			this._townData.DataParent.ParentData.addObserver(KingdomData.ObservableOptions.Level, this.checkTownBuildable);
			this._townData.TownBuildData.PropertyChanged += this.checkTownBuildable;
			this.checkTownBuildable(false);
			this.updateLevelText();
			this.updateCanvas();
		}

		private void updateLevelText() {
			// Shows the configured build cost for this region and location as an unformatted
			// number.
			this._leveNeededToBuildText.text = this._configService.TownTemplateBuildCost(this._townData.DataParent.RegionID.ToString(), this._townData.LocationID).ToString();
		}

		public override void OnSelection() {
			base.OnSelection();
			this.onTap();
		}

		//-----------------------------------------------------------------------

		private void onTap() {
			// Blocked or locked spaces ignore taps; this lock check is the same one that hides the
			// UI in updateCanvas.
			if (!this._blockableService.IsRegionTownViewModelSelectable(this._townData) || this._regionTownService.TownBuildingLocked(this._townData)) {
				return;
			}

			if (this._townData.TownBuildData.EnoughCurrencyToBuild) {
				// With enough currency, a confirmation popup appears when the condition is
				// fulfilled or absent; otherwise building starts at once without asking.
				if (this._unlockBuildPopupCondition == null || (this._unlockBuildPopupCondition != null && this._unlockBuildPopupCondition.ConditionFulfilled)) {
					this.createBuildDialoguePopup();
				} else {
					this._regionTownService.StartBuildingTown(this._townData);
				}
			} else if (!this._townData.TownBuildData.EnoughCurrencyToBuild) {
				// Without enough currency, the player gets the popup for buying building material.
				this.createKingdomLevelToLowPopup();
			}
		}

		private void createBuildDialoguePopup() {
			this._popupHandler.RequestDisplayPopup(this._popupCreationService.CreateBuildTownPopup(this._townData));
		}

		private void createKingdomLevelToLowPopup() {
			this._popupHandler.RequestDisplayPopup(this._popupCreationService.CreateBuyTownBuildingMaterialPopup(this._townData));
		}

		private void startBuildingTown() {
			this._regionTownService.StartBuildingTown(this._townData);
		}

		private void updateCanvas() {
			bool locked = this._regionTownService.TownBuildingLocked(this._townData);
			// A locked space keeps its token, but its UI is invisible and takes no clicks; the
			// lock state is read only when SetTownData runs.
			this._uiCanvasGroup.alpha = locked ? 0 : 1;
			this._uiCanvasGroup.interactable = !locked;
			this._uiCanvasGroup.blocksRaycasts = !locked;
		}
	}
}
