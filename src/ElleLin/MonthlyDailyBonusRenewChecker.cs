/*
 * Keeps a live monthly daily bonus card. At Start, and whenever the current card expires or its
 * claimed count changes, a missing, expired or fully claimed card is moved to
 * FormerMonthlyDailyBonusCard. It is then replaced by a new one from DailyBonusService, and the
 * listener moves to the new card.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class MonthlyDailyBonusRenewChecker : MonoBehaviour
	{
		private DailyBonusDataRepository _dailyBonusDataRepository;
		private DailyBonusService _dailyBonusService;

		[Inject]
		private void Construct(DailyBonusDataRepository dailyBonusDataRepository, DailyBonusService dailyBonusService)
		{
			_dailyBonusDataRepository = dailyBonusDataRepository;
			_dailyBonusService = dailyBonusService;
		}

		protected virtual void Start()
		{
			checkCreateNewMonthlyDailyBonusCard();

			if(_dailyBonusDataRepository.Data.MonthlyDailyBonusCard != null)
			{
				_dailyBonusDataRepository.Data.MonthlyDailyBonusCard.PropertyChanged += onDailyBonusCardPropertyChange;
			}
		}

		protected virtual void OnDestroy()
		{
			if(_dailyBonusDataRepository.Data.MonthlyDailyBonusCard != null)
			{
				_dailyBonusDataRepository.Data.MonthlyDailyBonusCard.PropertyChanged -= onDailyBonusCardPropertyChange;
			}
		}

		/// <summary>
		/// Only expiry and the claimed count can make the card need replacing, so other properties
		/// are ignored.
		/// </summary>
		private void onDailyBonusCardPropertyChange(object obj, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == DailyBonusCardData.ObservableOptions.Expired ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.RewardsClaimedAmount)
			{
				checkCreateNewMonthlyDailyBonusCard();
			}
		}

		private void checkCreateNewMonthlyDailyBonusCard()
		{
			// Example: a card with 7 rewards is replaced once RewardsClaimedAmount reaches 7, even
			// before it expires.
			if(_dailyBonusDataRepository.Data.MonthlyDailyBonusCard == null || _dailyBonusDataRepository.Data.MonthlyDailyBonusCard.Expired ||
				_dailyBonusDataRepository.Data.MonthlyDailyBonusCard.RewardsClaimedAmount >= _dailyBonusDataRepository.Data.MonthlyDailyBonusCard.Rewards.Count)
			{
				_dailyBonusDataRepository.Data.FormerMonthlyDailyBonusCard = _dailyBonusDataRepository.Data.MonthlyDailyBonusCard;
				if (_dailyBonusDataRepository.Data.FormerMonthlyDailyBonusCard != null)
				{
					// The old card stops calling this checker; only the new card is watched.
					_dailyBonusDataRepository.Data.FormerMonthlyDailyBonusCard.PropertyChanged -= onDailyBonusCardPropertyChange;
				}
				_dailyBonusDataRepository.Data.MonthlyDailyBonusCard = _dailyBonusService.CreateMonthlyDailyBonusCardData();
                _dailyBonusDataRepository.Data.MonthlyDailyBonusCard.PropertyChanged += onDailyBonusCardPropertyChange;
			}
		}
	} 
}
