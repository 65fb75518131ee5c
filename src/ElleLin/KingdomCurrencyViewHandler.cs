/*
 * Shows the kingdom's hard currency stock as formatted text and makes it blink when the stock
 * changes. Zenject calls Construct before Start to supply the shared KingdomData and the
 * formatter. Start writes the current value and then subscribes to HardCurrency changes, and
 * OnDestroy removes the same handler. Each later change reformats the stock and fires the
 * animator's "Blink" trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class KingdomCurrencyViewHandler : MonoBehaviour
    {
        private CurrencyFormattingService _currencyFormattingService;
        private KingdomData _kingdomData;

        [SerializeField] private TextMeshProUGUI _hardCurrencyText;
        [SerializeField] private Image _diamondCurrencyImage;
        [SerializeField] private Animator _diamondDisplayAnimator;
        /// <summary>
        /// Digit count passed to FormatCurrency; the inspector limits it to the range 3 to 10.
        /// </summary>
        [Range(3, 10)]
        [SerializeField] private int _displayDigitsDiamonds = 3;

        [Inject]
        public void Construct(KingdomDataRepository kingdomDataRepository, CurrencyFormattingService currencyFormattingService)
        {
            _kingdomData = kingdomDataRepository.Data;
            _currencyFormattingService = currencyFormattingService;
        }

        private void Start()
        {
            // The first display is written directly here, so it never fires the blink; only
            // changes reported after initObserver reach handleHardCurrencyChange.
            initView();
            initObserver();
        }

        private void initView()
        {
            updateTextAndImage();
        }

        private void initObserver()
        {
            _kingdomData.addObserver(KingdomData.ObservableOptions.HardCurrency, handleHardCurrencyChange);
        }

        private void OnDestroy()
        {
            _kingdomData.removeObserver(KingdomData.ObservableOptions.HardCurrency, handleHardCurrencyChange);
        }

        private void updateTextAndImage()
        {
            CurrencyFormattingService.FormattingResult formattingResultDiamonds = _currencyFormattingService.FormatCurrency(_kingdomData.HardCurrencyStock, _displayDigitsDiamonds);
            _hardCurrencyText.text = formattingResultDiamonds.FormattedNumberString;
        }

        private void handleHardCurrencyChange()
        {
            updateTextAndImage();
            PlayCurrencyChangedAnimation();
        }

        private void PlayCurrencyChangedAnimation()
        {
            _diamondDisplayAnimator.SetTrigger("Blink");
        }
    }
}
