/*
 * Shows the kingdom's hard-currency stock as formatted text. It refreshes the text through an
 * observer on the kingdom data and removes that observer on destroy.
 */
using UnityEngine;
using TMPro;
using Zenject;

namespace ElleLin
{
    public class DiamondAmountDisplayPanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;
        private KingdomData _kingdomData;
        private CurrencyFormattingService _currencyFormatingService;

        /// <summary>
        /// Digit count handed to the formatting service, limited to 3–10 in the inspector.
        /// </summary>
        [SerializeField, Range(3, 10)]
        private int _displayDigits = 3;

        [Inject]
        private void Construct(KingdomDataRepository repository, CurrencyFormattingService currencyFormatingService)
        {
            _kingdomData = repository.Data;
            _currencyFormatingService = currencyFormatingService;
        }

        private void Start()
        {
            _kingdomData.addObserver(KingdomData.ObservableOptions.HardCurrency, updateDiamondDisplay);

            // Initial fill, so the text is correct before the first currency change.
            updateDiamondDisplay();
        }

        private void Reset() => _text = GetComponent<TextMeshProUGUI>();
        private void OnDestroy() => _kingdomData.removeObserver(KingdomData.ObservableOptions.HardCurrency, updateDiamondDisplay);

        private void updateDiamondDisplay()
        => _text.text = _currencyFormatingService.FormatCurrency(_kingdomData.HardCurrencyStock, _displayDigits).FormattedNumberString;
    }
}
