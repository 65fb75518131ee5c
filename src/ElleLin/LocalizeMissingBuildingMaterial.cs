/*
 * Provides the popup's missing building material, formatted by CurrencyFormattingService to the
 * set number of digits, as localized text. It signals a re-localize at Start and on every change
 * of that amount.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class LocalizeMissingBuildingMaterial : Localizable
    {
        private CurrencyFormattingService _currencyFormattingService;

        [SerializeField]
        private BuyTownBuildingMaterialPopup _popup;

        /// <summary>
        /// Digit count passed to FormatCurrency; the inspector limits it to 1 through 10.
        /// </summary>
        [Range(1, 10)]
        [SerializeField]
        private int _numberDigits = 3;

        public override string LocalizedText
        {
            get
            {
                return _currencyFormattingService.FormatCurrency(_popup.MissingBuildingMatieral, _numberDigits).FormattedNumberString;
            }
        }

        [Inject]
        private void Construct(CurrencyFormattingService currencyFormattingService)
        {
            _currencyFormattingService = currencyFormattingService;
        }

        protected virtual void Start()
        {
            _popup.OnMissingBuildingMaterialChange += invokeOnLocalized;
            invokeOnLocalized();
        }

        protected virtual void OnDestroy()
        {
            _popup.OnMissingBuildingMaterialChange -= invokeOnLocalized;
        }
    }
}
