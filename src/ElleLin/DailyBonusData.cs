using System;
using System.Collections.Generic;
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
	/// <summary>
	/// The player's daily bonus cards: the monthly card, which is renewed when it runs out, and the
	/// cards bought in the shop. The fsObject name versions the serialised layout.
	/// </summary>
	[fsObject("DailyBonusData_v1")]
	public class DailyBonusData : INotifyPropertyChanged
	{
		/// <summary>
		/// Storage key is the class name, so renaming the class moves where the data is saved.
		/// </summary>
		public static readonly string SerializationKey = typeof(DailyBonusData).Name;

		private DailyBonusCardData _monthlyDailyBonusCard;
		private DailyBonusCardData _formerMonthlyDailyBonusCard;
		private DateTime _monthlyCardTriggerDate;

		[SerializeField]
		private List<DailyBonusCardData> _boughtDailyBonusCards = new List<DailyBonusCardData>();

		private List<DailyBonusCardData> _boughtDailyBonusCardsRemoved = new List<DailyBonusCardData>();

		[SerializeField]
		public DailyBonusCardData MonthlyDailyBonusCard
		{
			get { return _monthlyDailyBonusCard; }
			set
			{
				if (_monthlyDailyBonusCard == value) return;
				_monthlyDailyBonusCard = value;
				notifyPropertyChanged(ObservableOptions.MonthlyDailyBonusCard);
			}
		}

		/// <summary>
		/// The monthly card replaced last, kept so views can take it down; not saved.
		/// </summary>
		[fsIgnore]
		public DailyBonusCardData FormerMonthlyDailyBonusCard
		{
			get { return _formerMonthlyDailyBonusCard; }
			set { _formerMonthlyDailyBonusCard = value; }
		}

		/// <summary>
		/// The monthly card popup opens by itself only once this time has passed.
		/// </summary>
		[SerializeField]
		public DateTime MonthlyCardTriggerDate
		{
			get { return _monthlyCardTriggerDate; }
			set
			{
				if (_monthlyCardTriggerDate == value) return;
				_monthlyCardTriggerDate = value;
				notifyPropertyChanged(ObservableOptions.MonthlyCardTriggerDate);
			}
		}

		public ICollection<DailyBonusCardData> BoughtDailyBonusCards
		{
			get { return _boughtDailyBonusCards; }
		}

		/// <summary>
		/// The cards taken out by the last removal.
		/// </summary>
		public IEnumerable<DailyBonusCardData> BoughtDailyBonusCardsRemoved
		{
			get { return _boughtDailyBonusCardsRemoved; }
		}

		public class ObservableOptions
		{
			public static readonly string MonthlyDailyBonusCard = "MonthlyDailyBonusCard";
			public static readonly string MonthlyCardTriggerDate = "MonthlyCardTriggerDate";
			public static readonly string BoughtDailyBonusCardAdded = "BoughtDailyBonusCardAdded";
			public static readonly string BoughtDailyBonusCardRemoved = "BoughtDailyBonusCardRemoved";
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void AddBoughtBonusCards(List<DailyBonusCardData> cards)
		{
			_boughtDailyBonusCards.AddRange(cards);
			notifyPropertyChanged(ObservableOptions.BoughtDailyBonusCardAdded);
		}

		public void RemoveBoughtBonusCards(List<DailyBonusCardData> cards)
		{
			_boughtDailyBonusCardsRemoved = new List<DailyBonusCardData>();
			foreach (var card in cards)
			{
				if (_boughtDailyBonusCards.Remove(card))
				{
					_boughtDailyBonusCardsRemoved.Add(card);
				}
			}
			// Nothing removed raises no event.
			if (_boughtDailyBonusCardsRemoved.Count == 0) return;
			notifyPropertyChanged(ObservableOptions.BoughtDailyBonusCardRemoved);
		}

		private void notifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
