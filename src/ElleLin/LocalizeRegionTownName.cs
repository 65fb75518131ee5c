/*
 * Shows a region town's localized name in a TextMeshPro label, taking the name key from the
 * template for the town's location ID. The town view model loads its data in its own Start, so
 * this component either uses data that is already there or waits for OnTownDataLoaded and
 * unsubscribes after the first call.
 */
namespace ElleLin {
	using TMPro;
	using Zenject;
	using UnityEngine;

	public class LocalizeRegionTownName : LocalizeBase {

		private TownTemplateRepository _townTemplates;

		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private RegionTownViewModel _townViewModel;

		private TownData _townData;
		private string _localizedText;

		public override string LocalizedText {
			get { return this._localizedText; }
		}

		[Inject]
		private void Construct(TownTemplateRepository townTemplates) {
			this._townTemplates = townTemplates;
		}

		protected override void Start() {
			base.Start();
			if (this._townViewModel.TownData != null) {
				this._townData = this._townViewModel.TownData;
				this.localize();
			} else {
				this._townViewModel.OnTownDataLoaded += this.onTownLoaded;
			}
		}

		/// <summary>
		/// Unity editor callback: fills the label from a TextMeshProUGUI on the same GameObject.
		/// </summary>
		private void Reset() {
			this._text = base.GetComponent<TextMeshProUGUI>();
		}

		private void onTownLoaded() {
			this._townViewModel.OnTownDataLoaded -= this.onTownLoaded;
			this._townData = this._townViewModel.TownData;
			this.localize();
		}

		protected override void doLocalization() {
			// A localization request made before the town data arrives leaves the text unchanged.
			if (this._townData == null) {
				return;
			}
			this._localizedText = this._localisationService.Localize(this._townTemplates.GetTemplateOfLocation(this._townData.LocationID).NameLocalisationKey);
			this._text.text = _localizedText;
		}
	}
}
