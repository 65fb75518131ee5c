/*
 * Opens the monthly daily bonus card popup when it is due. checkPopupShow opens it only when the
 * monthly card exists, is not expired and is claimable, its trigger date has passed, no popup is
 * open, the feature is unlocked and a region is loaded. Data changes, card claimable changes,
 * region loads and Start each run this check. Opening a popup pushes the trigger date forward, and
 * the popup's OnDestruct clears the reference so another one can open.
 */
using System;
using System.ComponentModel;
using Teldator.Config;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class MonthlyDailyBonusCardShowChecker : MonoBehaviour
	{
		private DailyBonusDataRepository _dailyBonusDataRepository;
		private PrefabFactory _prefabFactory;
		private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;
		private MessagingService _messagingService;
		private KingdomDataRepository _kingdomDataRepository;
		private Condition _unlockCondition;
		[SerializeField] private DailyBonusCard _cardPopupPrefab;
		[SerializeField] private float _showPopupAgainAfterHours = 23;

		private DailyBonusCard _currentCardPopup;
		private DailyBonusCardData _subscribedCard;
		private bool _regionLoaded;
		/// <summary>
		/// Starts unlocked; checkUnlocked sets it false only when an unfulfilled DailyBonus unlock
		/// condition exists.
		/// </summary>
		private bool _unlocked = true;

		[Inject]
		private void Construct(DailyBonusDataRepository dailyBonusDataRepository, PrefabFactory prefabFactory, UnlockConditionsTemplateRepository unlockConditionsTemplateRepository,
			MessagingService messagingService, KingdomDataRepository kingdomDataRepository)
		{
			_dailyBonusDataRepository = dailyBonusDataRepository;
			_prefabFactory = prefabFactory;
			_unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
			_messagingService = messagingService;
			_kingdomDataRepository = kingdomDataRepository;
		}

		protected virtual void Start()
		{
			_dailyBonusDataRepository.Data.PropertyChanged += onDailyBonusDataChange;
			subscribeCard();
			_regionLoaded = _kingdomDataRepository.Data.LoadedScenesData.CurrentTown == null;
			_messagingService.AddListener(GeneralEvents.KingdomLoaded.ToString(), onRegionLoaded);
			_messagingService.AddListener(GeneralEvents.KingdomUnLoaded.ToString(), onRegionUnloaded);
			// Unlock and region state are set before the first check so that it sees them.
			checkUnlocked();
			checkPopupShow();
		}

		protected virtual void OnDestroy()
		{
			_dailyBonusDataRepository.Data.PropertyChanged -= onDailyBonusDataChange;
			if (_subscribedCard != null)
			{
				_subscribedCard.PropertyChanged -= onDailyBonusCardDataChange;
				_subscribedCard = null;
			}
			_messagingService.RemoveListener(GeneralEvents.KingdomLoaded.ToString(), onRegionLoaded);
			_messagingService.RemoveListener(GeneralEvents.KingdomUnLoaded.ToString(), onRegionUnloaded);

			// Once the condition is fulfilled, onConditionFulfilledChange has already removed this
			// handler, so it is only removed here while still locked.
			if(_unlockCondition != null && !_unlocked)
			{
				_unlockCondition.OnConditionFulfilledChange -= onConditionFulfilledChange; 
			}
		}

		private void checkUnlocked()
		{
			var condition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.DailyBonus);

			// With no condition, or one already fulfilled, nothing is subscribed and the feature
			// stays unlocked.
			if (condition == null || condition.ConditionFulfilled)
			{
				return;
			}

			_unlockCondition = condition;
			_unlocked = false;
			_unlockCondition.OnConditionFulfilledChange += onConditionFulfilledChange;
		}

		private void onConditionFulfilledChange()
		{
			if (!_unlockCondition.ConditionFulfilled)
			{
				return;
			}

			_unlockCondition.OnConditionFulfilledChange -= onConditionFulfilledChange;
			_unlocked = true;
			// Unlocking opens the popup directly, subject only to createPopup's null and expiry
			// check, not to the claimable, trigger date or region checks.
			createPopup();
		}

		protected virtual void onDailyBonusDataChange(object obj, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == DailyBonusData.ObservableOptions.MonthlyCardTriggerDate ||
				args.PropertyName == DailyBonusData.ObservableOptions.MonthlyDailyBonusCard)
			{
				subscribeCard();
				checkPopupShow();
			}
		}

		private void subscribeCard()
		{
			// Moves the card listener to the current monthly card, so a replaced card, for example
			// one swapped out by MonthlyDailyBonusRenewChecker, no longer triggers checks; the
			// same card leaves things unchanged.
			var card = _dailyBonusDataRepository.Data.MonthlyDailyBonusCard;
			if (card == _subscribedCard)
			{
				return;
			}

			if (_subscribedCard != null)
			{
				_subscribedCard.PropertyChanged -= onDailyBonusCardDataChange;
			}

			_subscribedCard = card;

			if (_subscribedCard != null)
			{
				_subscribedCard.PropertyChanged += onDailyBonusCardDataChange;
			}
		}

		protected virtual void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == DailyBonusCardData.ObservableOptions.DailyBonusClaimable)
			{
				checkPopupShow();
			}
		}

		private void onRegionLoaded()
		{
			_regionLoaded = true;
			checkPopupShow();
		}

		private void onRegionUnloaded()
		{
			_regionLoaded = false;
		}

		private void checkPopupShow()
		{
			var dailyBonus = _dailyBonusDataRepository.Data;
			var newCard = _dailyBonusDataRepository.Data.MonthlyDailyBonusCard;

			if (newCard == null || newCard.Expired || !newCard.DailyBonusClaimable || dailyBonus.MonthlyCardTriggerDate > TimeSyncService.Instance.Now ||
				_currentCardPopup != null || !_unlocked || !_regionLoaded)
			{
				return;
			}

            createPopup();
		}

		private void createPopup()
		{
			var dailyBonus = _dailyBonusDataRepository.Data;
			var newCard = _dailyBonusDataRepository.Data.MonthlyDailyBonusCard;

			if (newCard == null || newCard.Expired)
			{
				return;
			}

			_currentCardPopup = _prefabFactory.Create(_cardPopupPrefab, newCard);

            // Adds the delay to the previous trigger date, not to now: with 23 hours, a trigger at
            // 08:00 that opens at 10:00 becomes 07:00 the next day.
            dailyBonus.MonthlyCardTriggerDate += TimeSpan.FromHours(_showPopupAgainAfterHours);
            _currentCardPopup.OnDestruct += cleanPopup;
		}

		private void cleanPopup()
		{
			_currentCardPopup.OnDestruct -= cleanPopup;
			_currentCardPopup = null;
		}
	}
}
