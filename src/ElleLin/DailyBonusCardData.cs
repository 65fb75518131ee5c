/*
 * Serializable state of one daily bonus card that reports changes through INotifyPropertyChanged.
 * Each notifying setter ignores a write equal to the current value and otherwise raises
 * PropertyChanged with a name from ObservableOptions. Listeners filter on those constants. The
 * hidden-reward index list is changed only through the add and remove methods, which raise their
 * own event names. DailyBonusClaimable is left out of serialization by fsIgnore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FullSerializer;
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
	[fsObject("DailyBonusCardData_v1")]
	public class DailyBonusCardData : INotifyPropertyChanged
	{

		public static readonly string SerializationKey = "DailyBonusCardData";

		private DateTime _expiresOn;
		private bool _expired;
		private int _rewardsClaimedAmount;
		private DateTime _nextRewardOn;
		private DateTime _cardBirthDate;
		private bool _dailyBonusClaimable;

		public DailyBonusCardData(DateTime birthDate, DateTime expiresOn, 
			List<RewardConfig> rewards, bool monthlyCard, List<int> indecesOfHiddenRewards)
		{
			CardBirthDate = birthDate;
			ExpiresOn = expiresOn;
			Rewards = rewards;
			Expired = false;
			DailyBonusClaimable = false;
			// Starting NextRewardOn one day before the birth date places the first reward time
			// earlier than the card itself; a card born at noon gets noon of the previous day.
			NextRewardOn = birthDate - TimeSpan.FromDays(1);
			MonthlyCard = monthlyCard;
			IndecesOfHiddenRewards = indecesOfHiddenRewards;
		}

		[SerializeField]
		public DateTime ExpiresOn
		{
			get { return _expiresOn; }
			private set
			{
				// An equal-value write returns early with no event. The same guard is in every
				// notifying setter.
				if (_expiresOn == value) return;
				_expiresOn = value;
				notifyPropertyChanged(ObservableOptions.ExpiresOn);
			}
		}

		[SerializeField]
		public bool Expired
		{
			get { return _expired; }
			set
			{
				if (_expired == value) return;
				_expired = value;
				notifyPropertyChanged(ObservableOptions.Expired);
			}
		}

		[SerializeField]
		public int RewardsClaimedAmount
		{
			get { return _rewardsClaimedAmount; }
			set
			{
				if (_rewardsClaimedAmount == value) return;
				_rewardsClaimedAmount = value;
				notifyPropertyChanged(ObservableOptions.RewardsClaimedAmount);
			}
		}

		[SerializeField]
		public List<RewardConfig> Rewards { get; private set; }

		[SerializeField]
		public DateTime NextRewardOn
		{
			get { return _nextRewardOn; }
			set
			{
				if (_nextRewardOn == value) return;
				_nextRewardOn = value;
				notifyPropertyChanged(ObservableOptions.NextRewardOn);
			}
		}

		[SerializeField]
		public DateTime CardBirthDate
		{
			get { return _cardBirthDate; }
			private set
			{
				if (_cardBirthDate == value) return;
				_cardBirthDate = value;
				notifyPropertyChanged(ObservableOptions.CardBirthDate);
			}
		}

		/// <summary>
		/// Excluded by fsIgnore, so its value is not stored or restored with the rest of the card.
		/// </summary>
		[fsIgnore] 
		public bool DailyBonusClaimable
		{
			get { return _dailyBonusClaimable; }
			set
			{
				if (_dailyBonusClaimable == value) return;
				_dailyBonusClaimable = value;
				notifyPropertyChanged(ObservableOptions.DailyBonusClaimable);
			}
		}

		[SerializeField]
		public bool MonthlyCard { get; private set; }

		[SerializeField]
		public List<int> IndecesOfHiddenRewards { get; private set; }

		/// <summary>
		/// Names used as PropertyName in change events. The last two are not properties; they mark
		/// additions to and removals from IndecesOfHiddenRewards.
		/// </summary>
		public class ObservableOptions
		{
			public static readonly string ExpiresOn = "ExpiresOn";
			public static readonly string Expired = "Expired";
			public static readonly string DailyBonusClaimable = "DailyBonusClaimable";
			public static readonly string RewardsClaimedAmount = "RewardsClaimedAmount";
			public static readonly string NextRewardOn = "NextRewardOn";
			public static readonly string CardBirthDate = "CardBirthDate";
			public static readonly string IndecesOfHiddenRewardsAdded = "IndecesOfHiddenRewardsAdded";
			public static readonly string IndecesOfHiddenRewardsRemoved = "IndecesOfHiddenRewardsRemoved";
		}

		public event PropertyChangedEventHandler PropertyChanged;
		
		public void AddIndecesOfHiddenRewards(int index)
		{
			// Duplicates are accepted here, and List.Remove later takes out only the first
			// occurrence.
			IndecesOfHiddenRewards.Add(index);
			notifyPropertyChanged(ObservableOptions.IndecesOfHiddenRewardsAdded);
		}

		public void RemoveIndecesOfHiddenRewards(int index)
		{
			// Removing an index that is not present returns without raising an event.
			if (!IndecesOfHiddenRewards.Contains(index)) return;
			IndecesOfHiddenRewards.Remove(index);
			notifyPropertyChanged(ObservableOptions.IndecesOfHiddenRewardsRemoved);
		}

		private void notifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
