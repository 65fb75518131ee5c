/*
 * Holds one town's saved and runtime state: location ID, level, soft currency balances with earned
 * and spent totals, unlock flags, producers keyed by producer type ID, and a product-to-producer
 * lookup. Changes are published through string keys. SetCurrency turns a balance change into a
 * Spent or Added key for that currency. FullSerializer versioning converts saved TownData_v1
 * through the constructor that takes the former data. The SerializeField properties are the saved
 * part; fsIgnore members, including Producers and the helper data objects, are left out.
 */
namespace ElleLin
{
    using System.Collections.Generic;
    using UnityEngine;
    using FullSerializer;
    using System;
    using CalraNex;
    using ElleLin.TownData_v1;

    [fsObject(Version = "TownData_v2", Previous = new[] { typeof(ElleLin.TownData_v1.TownData)})]
    public class TownData : ObservableObject
    {
        // Currency keys are built from the SoftCurrency name plus "Added" or "Spent", so they
        // equal the strings SetCurrency builds at run time. Renaming an enum member changes both
        // sides together.
        public class ObservableOptions
        {
            public static readonly string TownLevel = "TownLevel";
            public static readonly string MoneyAdded = SoftCurrency.Money.ToString() + "Added";
            public static readonly string WorkerAdded = SoftCurrency.Worker.ToString() + "Added";
            public static readonly string GloryAdded = SoftCurrency.Glory.ToString() + "Added";
            public static readonly string MoneySpent = SoftCurrency.Money.ToString() + "Spent";
            public static readonly string WorkerSpent = SoftCurrency.Worker.ToString() + "Spent";
            public static readonly string GlorySpent = SoftCurrency.Glory.ToString() + "Spent";
            public static readonly string TradeBonusFromOtherTowns = "TradeBonusFromOtherTowns";
            public static readonly string TownHallUnlockedChange = "TownHallUnlockedChange";
            public static readonly string MultiBuildUnlocked = "MultiBuildUnlocked";
            public static readonly string DistributeWorkersUnlocked = "DistributeWorkersUnlocked";
            public static readonly string TimeWarpTime = "TimeWarpTime";
        }

        public static readonly string SerializationKey = "TownDatas";

        private bool _townHallUnlocked;
        private bool _multiBuildUnlocked;
        private int _level;

        [NonSerialized]
        private float _tradeBonusFromOtherTowns;

        // The field initializer runs for every constructor, so each instance starts with an empty
        // map. Entries exist only in memory and come only from SetProductToProducer.
        [NonSerialized]
        private Dictionary<ProductType, ProducerData> _productToProducer = new Dictionary<ProductType, ProducerData>();

        private TownData()
        {
        }

        // All three currencies start at 0 in each of the three dictionaries, so GetCurrency and
        // SetCurrency find an entry for every currency.
        public TownData(string locationID)
        {
            LocationID = locationID;
            // Because _level starts at 0, setting -1 here changes the value and publishes
            // TownLevel.
            Level = -1;
            CameraSaveData = new CameraSaveData();
            ObjectSelectionData = new ObjectSelectionData();
            LevelUpBonusData = new TownLevelUpBonusData();
            WorkerManagerData = new WorkerManagerData();

            Currencies = new Dictionary<SoftCurrency, double>()
            {
                { SoftCurrency.Glory, 0},
                { SoftCurrency.Money, 0},
                { SoftCurrency.Worker, 0},
            };

            TotalEarnedCurrencies = new Dictionary<SoftCurrency, double>()
            {
                { SoftCurrency.Glory, 0 },
                { SoftCurrency.Money, 0 },
                { SoftCurrency.Worker, 0 },
            };

            TotalSpentCurrencies = new Dictionary<SoftCurrency, double>()
            {
                { SoftCurrency.Glory, 0},
                { SoftCurrency.Money, 0},
                { SoftCurrency.Worker, 0},
            };

            Producers = new Dictionary<int, ProducerData>();
            OfflineTimeEarnings = new OfflineTimeData(0, 0, 0);
            TownBuildData = new TownBuildData();
        }

        // Copies the listed values from the v1 data; the currency dictionaries are shared, not
        // copied. Members not assigned here, such as Producers, CameraSaveData, TownBuildData and
        // OfflineTimeEarnings, stay null after this constructor.
        public TownData(ElleLin.TownData_v1.TownData formerData)
        {
            LocationID = formerData.LocationID;
            Level = formerData.Level;
            Currencies = formerData.Currencies;
            TotalEarnedCurrencies = formerData.TotalEarnedCurrencies;
            TotalSpentCurrencies = formerData.TotalSpentCurrencies;
            TownHallUnlocked = formerData.TownHallUnlocked;
            MultiBuildUnlocked = formerData.MultiBuildUnlocked;
            // DistributeWorkersUnlocked has no field of its own and moves into the
            // WorkerManagerData built here.
            WorkerManagerData = new WorkerManagerData(formerData.DistributeWorkersUnlocked);
        }

        /// <summary>
        /// Serialized
        /// </summary>
        [SerializeField]
        public string LocationID { get; private set; }

        [SerializeField]
        public Dictionary<SoftCurrency, double> Currencies { get; private set; }

        [SerializeField]
        public Dictionary<SoftCurrency, double> TotalEarnedCurrencies { get; private set; }

        [SerializeField]
        public Dictionary<SoftCurrency, double> TotalSpentCurrencies { get; private set; }

        [SerializeField]
        public bool TownHallUnlocked {
            get { return _townHallUnlocked; }
            set {
                if (_townHallUnlocked == value)
                    return;
                _townHallUnlocked = value;
                notifyObservers(ObservableOptions.TownHallUnlockedChange);
            }
        }

        [SerializeField]
        public bool MultiBuildUnlocked {
            get { return _multiBuildUnlocked; }
            set {
                if (_multiBuildUnlocked == value)
                    return;
                _multiBuildUnlocked = value;
                notifyObservers(ObservableOptions.MultiBuildUnlocked);
            }
        }

        // Reads and writes WorkerManagerData.Recruited, so WorkerManagerData must be set first, or
        // a NullReferenceException is thrown.
        [fsIgnore]
        public bool DistributeWorkersUnlocked {
            get { return WorkerManagerData.Recruited; }
            set {
                if (WorkerManagerData.Recruited == value)
                    return;
                WorkerManagerData.Recruited = value;
                notifyObservers(ObservableOptions.DistributeWorkersUnlocked);
            }
        }

        /// <summary>
        /// Serialized
        /// </summary>
        [SerializeField]
        public int Level {
            get { return _level; }
            set {
                if (_level == value)
                    return;
                _level = value;
                notifyObservers(ObservableOptions.TownLevel);
            }
        }

        [fsIgnore]
        public CameraSaveData CameraSaveData { get; set; }

        [fsIgnore]
        public TownLevelUpBonusData LevelUpBonusData { get; set; }

        [fsIgnore]
        public ObjectSelectionData ObjectSelectionData { get; set; }

        [fsIgnore]
        public TownBuildData TownBuildData { get; set; }

        /// <summary>
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public Dictionary<int, ProducerData> Producers { get; set; }

        [fsIgnore]
        public OfflineTimeData OfflineTimeEarnings { get; set; }

        [fsIgnore]
        public float TradeBonusFromOtherTowns {
            get { return _tradeBonusFromOtherTowns; }
            set {
                if (_tradeBonusFromOtherTowns == value)
                    return;
                _tradeBonusFromOtherTowns = value;
                notifyObservers(ObservableOptions.TradeBonusFromOtherTowns);
            }
        }

        /// <summary>
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public RegionData DataParent { get; set; }

        [fsIgnore]
        public ProductionChainData ProductionChain { get; set; }

        // A plain value with no notification; GetCurrencyProductionPerSecond returns it for money.
        [fsIgnore]
        public double MoneyProductionPerSecond { get; set; }

        [fsIgnore]
        public double GloryProductionPerSecond { get; set; }

        [fsIgnore]
        public WorkerManagerData WorkerManagerData { get; set; }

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

        // A currency missing from the dictionary reads as 0, because TryGetValue leaves the
        // default.
        public double GetCurrency(SoftCurrency currency)
        {
            double value;
            Currencies.TryGetValue(currency, out value);
            return value;
        }

        // A missing entry is treated as 0, so setting 0 on a missing currency returns without
        // adding it. Trace: Money 100 set to 80 stores 80 and publishes "MoneySpent"; 80 set to
        // 120 publishes "MoneyAdded". TotalEarnedCurrencies and TotalSpentCurrencies are not
        // touched.
        public void SetCurrency(SoftCurrency currency, double value)
        {
            double currentValue;
            Currencies.TryGetValue(currency, out currentValue);
            if (currentValue == value)
                return;
            Currencies[currency] = value;
            if (currentValue > value)
                notifyObservers(currency.ToString() + "Spent");
            else
                notifyObservers(currency.ToString() + "Added");
        }


        // Worker and any other currency return 0.
        public double GetCurrencyProductionPerSecond(SoftCurrency currencyType)
        {
            switch (currencyType) {
                case SoftCurrency.Glory:
                    return GloryProductionPerSecond;
                case SoftCurrency.Money:
                    return MoneyProductionPerSecond;
                default:
                    return 0;
            }
        }
        
        // Keyed by ProducerTypeID; Dictionary.Add throws on a second producer with the same type.
        // The product lookup and the producer's DataParent are not set here.
        public void AddProducerData(ProducerData data)
        {
            Producers.Add(data.ProducerTypeID, data);
        }

        public IEnumerable<ProducerData> GetProducerDatas()
        {
            return Producers.Values;
        }

        // Casts the enum to int to match the keys used by AddProducerData, and returns null when
        // the type is absent.
        public ProducerData GetProducerDataOfLocation(ProducerType location)
        {
            ProducerData producer;
            Producers.TryGetValue((int)location, out producer);
            return producer;
        }

        // The indexer overwrites any entry, so the last producer registered for a product wins.
        public void SetProductToProducer(ProductType type, ProducerData data)
        {
            _productToProducer[type] = data;
        }

        // Logs and returns null when no producer is registered for the product, so callers must
        // check for null.
        public ProducerData GetProducerOf(ProductType type)
        {
            ProducerData data;
            if (!_productToProducer.TryGetValue(type, out data)) {
                DevDebug.Log(string.Format("There is no producer of Product {0} in town {1}", type.ToString(), LocationID));
                return null;
            }
            else {
                return data;
            }
        }
    }
}
