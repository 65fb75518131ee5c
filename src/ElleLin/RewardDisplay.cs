/*
 * Shows one reward's icon and formatted amount from a ConstructionData injected at creation, as
 * RewardsDisplay does through PrefabFactory. The view is filled once in Start and is not refreshed
 * afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class RewardDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _amountText;
        [SerializeField] private Image _iconImage;
        /// <summary>
        /// Digit count passed to the currency formatter; the inspector limits it to 3 through 10.
        /// </summary>
        [SerializeField, Range(3, 10)] private int _digitAmount = 3;

        private CurrencyFormattingService _currencyFormatter;
        private ConstructionData _constructionData;

        [Inject]
        private void Construct(CurrencyFormattingService currencyFormatter, ConstructionData constructionData)
        {
            _currencyFormatter = currencyFormatter;
            _constructionData = constructionData;
        }

        protected virtual void Start()
        {
            updateView();
        }

        protected virtual void Reset()
        {
            // Editor default wiring when the component is added or reset; both lookups search this
            // GameObject only.
            _iconImage = GetComponent<Image>();
            _amountText = GetComponent<TextMeshProUGUI>();
        }

        private void updateView()
        {
            // The icon is optional, but the amount text is not null-checked.
            if (_iconImage != null)
                _iconImage.sprite = _constructionData.RewardSprite;

            _amountText.text = _currencyFormatter.FormatCurrency(_constructionData.Amount, _digitAmount).FormattedNumberString;

            // Amounts of 1 or less hide the text: an amount of 1 shows only the icon, while 2
            // shows both.
            _amountText.gameObject.SetActive(_constructionData.Amount > 1);
        }

        /// <summary>
        /// Immutable carrier that the factory passes into Construct.
        /// </summary>
        public class ConstructionData
        {
            public ConstructionData(Sprite rewardSprite, double amount)
            {
                RewardSprite = rewardSprite;
                Amount = amount;
            }

            public Sprite RewardSprite { get; private set; }
            public double Amount { get; private set; }
        }
    }
}
