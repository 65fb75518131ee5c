/*
 * Shows a finished town's token with its level and its trade bonus from other towns, and sends the
 * player into the town when it is tapped. SetTownData stores the town, fills both labels and then
 * subscribes updateTownUI to level and trade-bonus changes, so the labels follow the data from
 * then on. Dispose removes those subscriptions. Taps come from the enter button, which is wired in
 * Start and unwired in OnDestroy, or from OnSelection, and both end in onTap.
 */
namespace ElleLin {
	using System;
	using Zenject;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;

	public class BuiltTownViewModel : TownTokenViewModel, IDisposable {
		private TownNavigationHandler _navigationHandler;
		private RegionTownViewModelBlockableService _blockableService;

		[SerializeField] private Animator _tokenAnimator;
		[SerializeField] private Animator _uIAnimator;
		[SerializeField] private TextMeshProUGUI _townLevelText;
		[SerializeField] private TextMeshProUGUI _combinedTradeBonus;
		[SerializeField] private Button _enterTownButton;

		[Inject]
		private void Construct(TownNavigationHandler navigationHandler, RegionTownViewModelBlockableService blockableService) {
			this._navigationHandler = navigationHandler;
			this._blockableService = blockableService;
		}

		private TownData _townData;

		public void Start() {
			this._enterTownButton.onClick.AddListener(this.onTap);
		}

		public void OnDestroy() {
			this._enterTownButton.onClick.RemoveListener(this.onTap);
		}

		private void initDataObserver() {
			this._townData.addObserver(TownData.ObservableOptions.TownLevel, this.updateTownUI);
			this._townData.addObserver(TownData.ObservableOptions.TradeBonusFromOtherTowns, this.updateTownUI);
		}

		private void removeDataObserver() {
			this._townData.removeObserver(TownData.ObservableOptions.TownLevel, this.updateTownUI);
			this._townData.removeObserver(TownData.ObservableOptions.TradeBonusFromOtherTowns, this.updateTownUI);
		}

		//-----------------------------------------------------------------------

		public override void Hide(bool immediately = false) {
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", false);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", false);
		}

		/// <summary>
		/// The labels are filled before subscribing, so they are correct even if no change
		/// notification ever arrives.
		/// </summary>
		public override void SetTownData(TownData data) {
			this._townData = data;
			this.updateTownUI();
			this.initDataObserver();
		}

		public override void Show(bool immediately = false) {
			// Hide never deactivates the GameObject, so this only matters if something else turned
			// it off.
			this.gameObject.SetActive(true);
			this._tokenAnimator.SetBool("Immediately", immediately);
			this._tokenAnimator.SetBool("Show", true);
			this._uIAnimator.SetBool("Immediately", immediately);
			this._uIAnimator.SetBool("Show", true);
		}

		//-----------------------------------------------------------------------

		public override void OnSelection() {
			base.OnSelection();
			this.onTap();
		}

		//-----------------------------------------------------------------------

		public void Dispose() {
			this.removeDataObserver();
		}

		//-----------------------------------------------------------------------

		private void onTap() {
			// Does nothing until SetTownData has run, or while the blockable service blocks this
			// town.
			if (this._townData == null || !this._blockableService.IsRegionTownViewModelSelectable(this._townData)) {
				return;
			}
			this._navigationHandler.NavigateToTown(this._townData);
		}

		private void updateTownUI() {
			this._townLevelText.text = this._townData.Level.ToString();
			// The bonus is stored as a fraction: 0.237 becomes 23.7, rounds to 24 and shows as
			// "+24%".
			this._combinedTradeBonus.text = string.Format("+{0}%", Math.Round(this._townData.TradeBonusFromOtherTowns * 100f));
		}
	}
}
