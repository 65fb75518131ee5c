/*
 * Button on a card overview element that opens the full card. A click creates a DailyBonusCard
 * prefab instance for the element's card data and stores it as the element's current card. The
 * button is interactable only while the card is not expired and still has unclaimed rewards. This
 * is rechecked when Expired or RewardsClaimedAmount changes.
 */
using System.ComponentModel;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class DailyBonusCardOverviewElementButton : MonoBehaviour
    {
        private PrefabFactory _prefabFactory;
        
        [SerializeField]
        private DailyBonusMenuCardElement _element;
        [SerializeField]
        private DoozyUIAnimatedButton _button;
        [SerializeField]
        private DailyBonusCard _cardPrefab;

        [Inject]
        private void Construct(PrefabFactory prefabFactory)
        {
            _prefabFactory = prefabFactory;
        }

        protected virtual void Start()
        {
            _button.OnClick += createCard;
            _element.CardData.PropertyChanged += onDailyBonusCardDataChange;
            checkSetButtonActive();
        }
        
        protected virtual void OnDestroy()
        {
            _button.OnClick -= createCard;
            _element.CardData.PropertyChanged -= onDailyBonusCardDataChange;
        }

        /// <summary>
        /// Reset runs in the editor when the component is added or reset, and fills both references
        /// from the same GameObject.
        /// </summary>
        protected virtual void Reset()
        {
            _element = GetComponent<DailyBonusMenuCardElement>();
            _button = GetComponent<DoozyUIAnimatedButton>();
        }

        private void createCard()
        {
            // Each click creates a new card instance and overwrites CurrentCard.
            _element.CurrentCard = _prefabFactory.Create<DailyBonusCard, DailyBonusCardData>(_cardPrefab, _element.CardData);
        }

        private void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.RewardsClaimedAmount && 
                args.PropertyName != DailyBonusCardData.ObservableOptions.Expired) return;
            checkSetButtonActive();
        }

        private void checkSetButtonActive()
        {
            _button.UiButton.Interactable = !_element.CardData.Expired && 
                                            _element.CardData.RewardsClaimedAmount != _element.CardData.Rewards.Count;
        }
    }
}
