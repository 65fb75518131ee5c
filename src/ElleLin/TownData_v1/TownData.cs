/*
 * Holds the save state of one town: its location ID, level, unlock flags and three per-currency
 * tables for current, earned and spent amounts. Setters and SetCurrency notify observers through
 * ObservableObject only when a value changes, using option names built from currency names.
 * Producers are kept by integer type ID, while a separate unsaved map links each product type to
 * its producer. Runtime links such as the parent region, the production chain and the per-second
 * rates are excluded from serialization.
 */
using FullSerializer;
using CalraNex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin.TownData_v1
{
	[fsObject("TownData_v1")]
	public class TownData :ObservableObject
	{
		/// <summary>
		/// Resolves to "TownDatas".
		/// </summary>
		public static readonly string SerializationKey = nameof(TownData) + "s";

		public class ObservableOptions
		{
			public static readonly string TownLevel = "TownLevel";
			/// <summary>
			/// Each name is the currency name plus Added or Spent; SetCurrency builds the same
			/// strings at run time, so the two must stay in step.
			/// </summary>
			public static readonly string MoneyAdded = SoftCurrency.Money.ToString()+"Added";
			public static readonly string WorkerAdded = SoftCurrency.Worker.ToString()+ "Added";
			public static readonly string GloryAdded = SoftCurrency.Glory.ToString()+ "Added";
			public static readonly string MoneySpent = SoftCurrency.Money.ToString()+ "Spent";
			public static readonly string WorkerSpent = SoftCurrency.Worker.ToString() + "Spent";
			public static readonly string GlorySpent = SoftCurrency.Glory.ToString()+ "Spent";
			public static readonly string TradeBonusFromOtherTowns = "TradeBonusFromOtherTowns";
			public static readonly string TownHallUnlockedChange = "TownHallUnlockedChange";
			public static readonly string MultiBuildUnlocked = "MultiBuildUnlocked";
			public static readonly string DistributeWorkersUnlocked = "DistributeWorkersUnlocked";
			public static readonly string TimeWarpTime = "TimeWarpTime";
		}

		[SerializeField]
		public string LocationID { get; private set; }

		[SerializeField]
		public Dictionary<SoftCurrency, double> Currencies { get; private set; }
		[SerializeField]
		public Dictionary<SoftCurrency, double> TotalEarnedCurrencies { get; private set; }
		[SerializeField]
		public Dictionary<SoftCurrency, double> TotalSpentCurrencies { get; private set; }

		/// <summary>
		/// Each unlock flag notifies under its own option only when the value flips.
		/// </summary>
		[SerializeField]
		public bool TownHallUnlocked { get { return _townHallUnlocked; } set { if (_townHallUnlocked != value) { _townHallUnlocked = value; notifyObservers(ObservableOptions.TownHallUnlockedChange); } } }
		[SerializeField]
		public bool MultiBuildUnlocked { get { return _multiBuildUnlocked; } set { if (_multiBuildUnlocked != value) { _multiBuildUnlocked = value; notifyObservers(ObservableOptions.MultiBuildUnlocked); } } }
		[SerializeField]
		public bool DistributeWorkersUnlocked { get { return _distributeWorkersUnlocked; } set { if (_distributeWorkersUnlocked != value) { _distributeWorkersUnlocked = value; notifyObservers(ObservableOptions.DistributeWorkersUnlocked); } } }

		private bool _townHallUnlocked;
		private bool _multiBuildUnlocked;
		private bool _distributeWorkersUnlocked;


		private int _level;
		[SerializeField]
		public int Level
		{
			get
			{
				return _level;
			}
			set
			{
				if (_level == value)
				{
					return;
				}
				_level = value;
				notifyObservers(ObservableOptions.TownLevel);
			}
		}

		/// <summary>
		/// Leaves every property unset, so Currencies, Producers and the other tables are null on
		/// an instance made this way.
		/// </summary>
		private TownData()
        {
			 
		}

		public TownData(string locationID)
		{
			LocationID = locationID;
			// The backing field starts at 0, so this assignment changes it and sends a TownLevel
			// notification during construction.
			Level = -1;

			CameraSaveData = new CameraSaveData();
			ObjectSelectionData = new ObjectSelectionData();
			LevelUpBonusData = new TownLevelUpBonusData();
			// All three tables start with Glory, Money and Worker at 0, so GetCurrency finds each
			// of these keys.
			Currencies = new Dictionary<SoftCurrency, double>() {
				{ SoftCurrency.Glory, 0 },
				{ SoftCurrency.Money, 0 },
				{ SoftCurrency.Worker, 0 },
			};
			TotalEarnedCurrencies = new Dictionary<SoftCurrency, double>() {
				{ SoftCurrency.Glory, 0 },
				{ SoftCurrency.Money, 0 },
				{ SoftCurrency.Worker, 0 },
			};
			TotalSpentCurrencies = new Dictionary<SoftCurrency, double>() {
				{ SoftCurrency.Glory, 0 },
				{ SoftCurrency.Money, 0 },
				{ SoftCurrency.Worker, 0 },
			};
			Producers = new Dictionary<int, ProducerData>();
			// Offline earnings start with all three values at 0.
			OfflineTimeEarnings = new OfflineTimeData(0D, 0D, 0D);
			TownBuildData = new TownBuildData();

		}

		[fsIgnore]
		public CameraSaveData CameraSaveData { get; set; }
		[fsIgnore]
		public TownLevelUpBonusData LevelUpBonusData { get; set; }
		[fsIgnore]
		public ObjectSelectionData ObjectSelectionData { get; set; }
		[fsIgnore]
		public TownBuildData TownBuildData { get; set; }

		[fsIgnore]
		public Dictionary<int, ProducerData> Producers { get; set; }
		[fsIgnore]
		public OfflineTimeData OfflineTimeEarnings { get; set; }

		[NonSerialized]
		private float _tradeBonusFromOtherTowns = 0F;
		[fsIgnore]
		public float TradeBonusFromOtherTowns
		{
			get
			{
				return _tradeBonusFromOtherTowns;
			}
			set
			{
				if (_tradeBonusFromOtherTowns == value)
				{
					return;
				}
				_tradeBonusFromOtherTowns = value;
				notifyObservers(ObservableOptions.TradeBonusFromOtherTowns);
			}
		}

		[fsIgnore]
		public RegionData DataParent { get; set; }
		[fsIgnore]
		public ProductionChainData ProductionChain { get; set; }
		[fsIgnore]
		public double MoneyProductionPerSecond { get; set; }
		[fsIgnore]
		public double GloryProductionPerSecond { get; set; }

		/// <summary>
		/// Not saved; it is filled only through SetProductToProducer, so it is empty on a freshly
		/// built instance.
		/// </summary>
		[NonSerialized]
		private Dictionary<ProductType, ProducerData> _productToProducer = new Dictionary<ProductType, ProducerData>();

		protected override void initObserverOptions()
		{
			AddObservableOption(ObservableOptions.TownLevel);
			AddObservableOption(ObservableOptions.MoneyAdded);
			AddObservableOption(ObservableOptions.WorkerAdded);
			AddObservableOption(ObservableOptions.GloryAdded);
			AddObservableOption(ObservableOptions.MoneySpent);
			AddObservableOption(ObservableOptions.WorkerSpent);
			AddObservableOption(ObservableOptions.GlorySpent);
			AddObservableOption(ObservableOptions.TradeBonusFromOtherTowns);
			AddObservableOption(ObservableOptions.TownHallUnlockedChange);
			AddObservableOption(ObservableOptions.MultiBuildUnlocked);
			AddObservableOption(ObservableOptions.DistributeWorkersUnlocked);
		}

		/// <summary>
		/// A currency missing from the table reads as 0.
		/// </summary>
		public double GetCurrency(SoftCurrency currency)
		{
			double value;
			Currencies.TryGetValue(currency, out value);
			return value;
		}

		/// <summary>
		/// Example: Money going from 100 to 60 fires MoneySpent, 60 to 100 fires MoneyAdded, and
		/// 100 to 100 returns early. A missing key counts as 0 beforehand. The earned and spent
		/// totals are not updated here.
		/// </summary>
		public void SetCurrency(SoftCurrency currency, double value)
		{
			double oldValue;
			Currencies.TryGetValue  (currency, out oldValue);
			if (oldValue ==value)
				return ;
			Currencies[currency] = value;
			if(oldValue>value)
				notifyObservers(currency.ToString() + "Spent");
			else
				notifyObservers(currency.ToString()+ "Added");

		}

		/// <summary>
		/// Worker and any other currency have no rate here and give 0.
		/// </summary>
		public double GetCurrencyProductionPerSecond(SoftCurrency currencyType)
		{
			switch (currencyType)
			{
				case SoftCurrency.Glory: return GloryProductionPerSecond;
				case SoftCurrency.Money: return MoneyProductionPerSecond;
				default: return 0;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if a producer with the same ProducerTypeID is already stored.
		/// </summary>
		public void AddProducerData(ProducerData data)
		{
			Producers.Add(data.ProducerTypeID, data);
		}

		public IEnumerable<ProducerData> GetProducerDatas()
		{
			return Producers.Values;
		}

		/// <summary>
		/// Casts the enum to int to match the integer keys; returns null if absent.
		/// </summary>
		public ProducerData GetProducerDataOfLocation(ProducerType location)
		{
			ProducerData producerData;
			Producers.TryGetValue((int)location, out producerData);
			return producerData;
		}

		/// <summary>
		/// Overwrites any earlier producer for the same product type.
		/// </summary>
		public void SetProductToProducer(ProductType type, ProducerData data)
		{
			_productToProducer[type] = data;
		}

		/// <summary>
		/// On a miss, logs the product type and the town's LocationID through DevDebug and returns
		/// null.
		/// </summary>
		public ProducerData GetProducerOf(ProductType type)
		{
			ProducerData data;
			if(_productToProducer.TryGetValue(type, out data))
			{
				return data;
			}
			else
			{
				DevDebug.Log($"There is no producer of Product {type.ToString()} in town {LocationID}");
				return null;
			}
		}
	}
}
