/*
 * Animated button priced in diamonds. The Costs setter floors the price, enables the button only
 * for a positive price, and refreshes the cost text and its affordability color. A click first
 * passes an optional caller condition and the display-only flag. It then either spends the
 * diamonds through HardCurrencyService, tracks the spend and raises OnBuySucessful, or raises
 * OnBuyFailed and opens the shop's diamond tab. The text color also follows every hard-currency
 * change through an observer on the kingdom data.
 */
using UnityEngine;
using TMPro;
using Zenject;
using System;

namespace ElleLin
{
    public class DiamondCostsButton : DoozyUIAnimatedButton
    {
        /// <summary>
        /// Serializable so Unity can store the two colors. The instance itself is injected.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public Color CanNotBuyTextColor = Color.red;
            public Color CanBuyTextColor = Color.white;
        }
        private Settings _settings;
        private KingdomData _kingdomData;
        private NavigationService _navigationService;
        private HardCurrencyService _hardCurrencyService;
        private CurrencyFormattingService _currencyFormattingService;

        [SerializeField]
        private TextMeshProUGUI _diamondCostsText;

        [SerializeField, Range(3,10)]
        private int _displayDigitsCosts = 3;

        /// <summary>
        /// Optional gate set by SetBuyCondition. When it returns false, a click does nothing.
        /// </summary>
        private Func<bool> _condition;
        private Tracking tracking;
     
        [Inject]
        private void Construct(
            Settings settings,
            KingdomDataRepository kingdomDataRepository,
            NavigationService navigationService,
            HardCurrencyService hardCurrencyService,
            CurrencyFormattingService currencyFormattingService
        )
        {
            _settings = settings;
            _kingdomData = kingdomDataRepository.Data;
            _navigationService = navigationService;
            _hardCurrencyService = hardCurrencyService;
            _currencyFormattingService = currencyFormattingService;

            // Buying is on by default. Setting this to true makes clicks stop after the condition
            // check.
            DisplayOnlyButton = false;
        }

        protected void Start()
        {
            adjustDiamondCostColor();
            adjustDiamondCostsText();
            OnClick += OnButtonClick;
            _kingdomData.addObserver(KingdomData.ObservableOptions.HardCurrency, adjustDiamondCostColor);
        }

        protected void OnDestroy()
        {
            _kingdomData.removeObserver(KingdomData.ObservableOptions.HardCurrency, adjustDiamondCostColor);
        }

        public event Action OnBuySucessful;
        public event Action OnBuyFailed;

        public void SetBuyCondition(Func<bool> condition)
        {
            _condition = condition; 
        }

        private void OnButtonClick()
        {
            if (_condition != null && !_condition())
                return;

            if (DisplayOnlyButton)
                return;

            // Example: with a stock of 40 and Costs of 50, the failure path is taken without
            // calling the currency service.
            if (_kingdomData.HardCurrencyStock >= Costs)
                buy();
            else
                onBuyingFailed();
        }

        private void trackDiamondsSpent()
        {
            // Tracking needs a TrackingID on this GameObject. Without one, an error is logged and
            // the spend goes untracked, but the buy still raises OnBuySucessful.
            TrackingID trackingID = GetComponent<TrackingID>();

            if (trackingID == null)
            {
                Debug.LogError("No TrackingID on " + name);
                return;
            }

            // The Tracking instance is looked up once and then cached.
            if (tracking == null)
                tracking = FindObjectOfType<Tracking>();
            
            tracking.TrackDiamondsSpent(Mathf.FloorToInt((float) Costs), trackingID.ID);
        }

        private void adjustDiamondCostColor()
        {
            bool enoughDiamonds = _kingdomData.HardCurrencyStock >= Costs;
            _diamondCostsText.color = enoughDiamonds ? _settings.CanBuyTextColor : _settings.CanNotBuyTextColor;
        }

        private void adjustDiamondCostsText()
        {
            var currencyFormattedResult =
                 _currencyFormattingService.FormatCurrency(Costs, _displayDigitsCosts);
            _diamondCostsText.text = currencyFormattedResult.FormattedNumberString;
        }

        private void onBuyingFailed()
        {
            if (OnBuyFailed != null)
                OnBuyFailed();
            loadShopMenu();
        }

        private void loadShopMenu() 
        => _navigationService.OpenShopWithDiamondTab();

        private void buy()
        {
            // A refused request ends silently, and neither event is raised.
            if (!_hardCurrencyService.RequestHardCurrency(Costs))
                return;

            trackDiamondsSpent();

            if (OnBuySucessful != null)
                OnBuySucessful();
        }

        public double Costs
        {
            get
            {
                return _costs;
            }
            set
            {
                // Example: 12.7 becomes 12, and 0.4 becomes 0, which disables the button.
                double roundedValue = Math.Floor(value);
                Button.interactable = roundedValue > 0;
                // Interactable is applied before this check, so even an unchanged value applies it
                // again. The text and color update only on a real change.
                if (_costs == roundedValue)
                    return;

                _costs = roundedValue;

                adjustDiamondCostColor();
                adjustDiamondCostsText();
            }
        }

        private double _costs;

        public bool DisplayOnlyButton
        {
            get;
            set;
        } 
    }
}
