using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Menu element of one daily bonus card; the card data comes in when the element is created
    /// from its prefab. Index orders the elements; finished cards get 1000 so they sort last.
    /// </summary>
    public class DailyBonusMenuCardElement : MonoBehaviour, IIndexedElement
    {
        private DailyBonusCardData _cardData;

        public DailyBonusCardData CardData => _cardData;

        /// <summary>
        /// The full card opened from this element, if one is open.
        /// </summary>
        public DailyBonusCard CurrentCard { get; set; }

        public int Index { get; set; }

        [Inject]
        private void Construct(DailyBonusCardData cardData)
        {
            _cardData = cardData;
        }
    }
}
