/*
 * Keeps one menu element per daily bonus card under a parent transform, in step with the
 * repository data. Start puts the monthly card at the front and every bought card after it. It
 * then listens for monthly changes and for bought cards being added or removed. Each element's
 * card data is also observed, and when a card expires or has all rewards claimed, its element
 * moves to the end. Elements are matched to cards by reference.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    public class DailyBonusCardMenuElementContainer : MonoBehaviour
    {
        private DailyBonusDataRepository _dailyBonusDataRepository;
        private PrefabFactory _prefabFactory;
        
        [SerializeField]
        private DailyBonusMenuCardElement _cardElementPrefab;
        [SerializeField]
        private RectTransform _hook;

        /// <summary>
        /// Created elements, used to find an element by its card, to detach card listeners and to
        /// pick insertion positions.
        /// </summary>
        private List<DailyBonusMenuCardElement> _elements = new List<DailyBonusMenuCardElement>();

        [Zenject.Inject]
        private void Construct(
            DailyBonusDataRepository dailyBonusDataRepository, 
            PrefabFactory prefabFactory)
        {
            _dailyBonusDataRepository = dailyBonusDataRepository;
            _prefabFactory = prefabFactory;
        }
        
        protected virtual void Start()
        {
            checkMonthly();
            checkBought();
            _dailyBonusDataRepository.Data.PropertyChanged += onDailyBonusDataChange;
        }
        
        protected virtual void OnDestroy()
        {
            _dailyBonusDataRepository.Data.PropertyChanged -= onDailyBonusDataChange;
            foreach (var element in _elements)
            {
                element.CardData.PropertyChanged -= onDailyBonusCardDataChange;
            }
        }

        private void onDailyBonusDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == DailyBonusData.ObservableOptions.BoughtDailyBonusCardAdded)
            {
                checkBought();
            }
            else if (args.PropertyName == DailyBonusData.ObservableOptions.BoughtDailyBonusCardRemoved)
            {
                checkRemoveBought();
            }
            else if (args.PropertyName == DailyBonusData.ObservableOptions.MonthlyDailyBonusCard)
            {
                checkMonthly();
            }
        }
        
        private void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.RewardsClaimedAmount && 
                args.PropertyName != DailyBonusCardData.ObservableOptions.Expired) return;
            // The sender is the card that changed, because DailyBonusCardData passes itself as
            // sender.
            checkCardElementPosition((DailyBonusCardData)obj);
        }

        private void checkMonthly()
        {
            var data = _dailyBonusDataRepository.Data;
            // Removing the former monthly card first lets a replaced monthly card be swapped for
            // the new one at position 0.
            if (data.FormerMonthlyDailyBonusCard != null)
            {
                removeElement(data.FormerMonthlyDailyBonusCard);
            }
            if (data.MonthlyDailyBonusCard != null && 
                _elements.FirstOrDefault(c => ReferenceEquals(c.CardData, data.MonthlyDailyBonusCard)) == null)
            {
                createElement(data.MonthlyDailyBonusCard, 0);
            }
            
        }

        private void checkBought()
        {
            var data = _dailyBonusDataRepository.Data;
            foreach (var cardData in data.BoughtDailyBonusCards)
            {
                var element = _elements.FirstOrDefault(c => ReferenceEquals(c.CardData, cardData));
                if (element != null)  continue;
                // Bought cards are appended at the current count; with a monthly element already
                // at 0, the first bought card goes to index 1.
                createElement(cardData, _elements.Count);
            }
            _elements.ForEach(e =>
            {
                // Finished cards, expired or with every reward claimed, move to the end of the
                // sibling order. Unlike checkCardElementPosition, this keeps their Index.
                if (!e.CardData.Expired && 
                    e.CardData.RewardsClaimedAmount != e.CardData.Rewards.Count) return;
                e.transform.SetAsLastSibling();
            });
        }

        private void checkCardElementPosition(DailyBonusCardData data)
        {
            if (!data.Expired && data.RewardsClaimedAmount < data.Rewards.Count) return;
            var element = _elements.FirstOrDefault(c => ReferenceEquals(c.CardData, data));
            if (element == null) return;
            // Finished cards get Index 1000, the same value createElement gives to expired cards.
            element.Index = 1000;
            element.transform.SetAsLastSibling();
        }

        private void checkRemoveBought()
        {
            var data = _dailyBonusDataRepository.Data;
            // Only listed cards that still have an element are removed; the rest are ignored.
            foreach (var cardData in data.BoughtDailyBonusCardsRemoved)
            {
                var element = _elements.FirstOrDefault(c => ReferenceEquals(c.CardData, cardData));
                if (element != null)
                {
                    removeElement(cardData);
                }
            }
        }

        private void createElement(DailyBonusCardData cardData, int index)
        {
            // Subscribed here and removed in removeElement, or in OnDestroy for elements still
            // present then.
            cardData.PropertyChanged += onDailyBonusCardDataChange;
            var element = _prefabFactory.Create<DailyBonusMenuCardElement, DailyBonusCardData>(_cardElementPrefab, cardData);
            // An expired card takes Index 1000 but is still placed at the requested sibling
            // position.
            element.Index = cardData.Expired ? 1000 : index;
            element.transform.SetParent(_hook);
            // Resets scale after reparenting, since SetParent keeps world scale by default and can
            // leave a scaled local value.
            element.transform.localScale = Vector3.one;
            element.transform.SetSiblingIndex(index);
            // Inserting at the same index keeps _elements in the same order as the siblings at
            // creation time.
            _elements.Insert(index, element);
        }

        private void removeElement(DailyBonusCardData cardData)
        {
            var element = _elements.FirstOrDefault(c => ReferenceEquals(c.CardData, cardData));
            if (element == null) return;
            cardData.PropertyChanged -= onDailyBonusCardDataChange;
            _elements.Remove(element);
            Destroy(element.gameObject);
        }
    }
}
