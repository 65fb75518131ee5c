/*
 * Holds the state of one producer in a town and publishes changes to observers by string key. Each
 * setter with a backing field compares against the stored value and calls notifyObservers only
 * when the value differs, so writing the same value again stays silent. Labour, money, glory,
 * output and efficiency each come as a constant half and a temporary half. The two halves are
 * written together through a Set method, and the matching Total property adds them on every read.
 * Only ProducerTypeID, MoneySpent, WorkersSpent and CurrentLabour carry SerializeField; members
 * marked fsIgnore are left out of FullSerializer output. OnTickFinished and OnTapped are
 * parameterless events that outside code raises through the Invoke methods.
 */
namespace ElleLin
{
    using FullSerializer;
    using CalraNex;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [fsObject(Version = "ProducerData_v1")]
    public class ProducerData : ObservableObject
    {
        /// <summary>
        /// String keys passed to notifyObservers and registered in initObserverOptions. Observers
        /// match on the string value, not the field name, so OutputLevel is published as
        /// "ProducerLevel" and WorkerLevel as "WorkerCount".
        /// </summary>
        public class ObservableOptions
        {
            public static readonly string OutputLevelUpgradePossible = "OutputLevelUpgradePossible";
            public static readonly string OutputLevel = "ProducerLevel";
            public static readonly string WorkerLevel = "WorkerCount";
            public static readonly string MoneySpent = "MoneySpent";
            public static readonly string WorkersSpent = "WorkersSpent";
            public static readonly string LabourNeededPerTick = "LabourNeededPerTick";
            public static readonly string CurrentLabour = "CurrentLabour";
            public static readonly string TotalLabourPerSecond = "TotalLabourPerSecond";
            public static readonly string ConstantLabourPerSecond = "ConstantLabourPerSecond";
            public static readonly string TotalMoneyPerTick = "TotalMoneyPerTick";
            public static readonly string TotalGloryPerTick = "TotalGloryPerTick";
            public static readonly string ConstantMoneyPerTick = "ConstantMoneyPerTick";
            public static readonly string ConstantGloryPerTick = "ConstantGloryPerTick";
            public static readonly string TapFactor = "TapFactor";
            public static readonly string Tapped = "Tapped";
            public static readonly string TotalProductionEfficiency = "TotalProductionEfficiency";
            public static readonly string TotalProductOutput = "TotalProductOutput";
            /// <summary>
            /// Used only as a prefix: SetRequestAmountOf appends the ProductType name, giving one
            /// key per product type.
            /// </summary>
            public static readonly string InputRequestAmount = "InputRequestAmount";
            public static readonly string PrecursorProducersAreBuilt = "PrecursorProducersAreBuilt";
        }

        /// <summary>
        /// Events can only be raised inside this class, so InvokeOnTickFinished and InvokeOnTapped
        /// exist for outside callers.
        /// </summary>
        public event Action OnTickFinished;
        public event Action OnTapped;

        public static readonly string SerializationKey = "ProducerDatas";

        /// <summary>
        /// Starts at 10. LabourNeededPerTick is fsIgnore, so any instance starts at 10 until that
        /// setter receives another value.
        /// </summary>
        private double _labourNeededForTick = 10;
        private double _moneySpent;
        private double _workersSpent;
        private double _currentLabour;
        private int _outputLevel;
        private int _workerLevel;
        /// <summary>
        /// Starts true, so the first PrecursorProducersAreBuilt notification fires only when the
        /// value changes to false.
        /// </summary>
        private bool _precursorProducerAreBuilt = true;

        /// <summary>
        /// The constant half and the temporary half of labour per second. Only SetLabourPerSecond
        /// writes them, and TotalLabourPerSecond sums them.
        /// </summary>
        private double _labourPerSecond, _tempLabourPerSecond;
        private double _moneyPerTick, _tempMoneyPerTick;

        private double _gloryPerTick, _tempGloryPerTick;

        private double _productOutput, _tempProductOutput;

        /// <summary>
        /// Despite the Bonus name, the temporary efficiency half is simply added to the constant
        /// half in TotalProductionEfficiency, like the other temporary halves.
        /// </summary>
        private float _productionEfficiency, _tempProductionEfficiencyBonus;

        private float _tapFactor;

        private bool _outputLevelUpgradePossible;

        /// <summary>
        /// Request amount per product type, held only in memory. A type that was never set reads as
        /// 0 through GetRequestAmountOf.
        /// </summary>
        [fsIgnore]
        private Dictionary<ProductType, double> _requestAmount = new Dictionary<ProductType, double>();

        /// <summary>
        /// Parameterless constructor that does no setup. Field initializers still run, so an
        /// instance built this way has an empty request map, LabourNeededPerTick 10 and
        /// PrecursorProducersAreBuilt true, but LastTimeTapped holds default(DateTime).
        /// </summary>
        private ProducerData()
        {

        }

        /// <summary>
        /// Stores the enum as its int value and stamps LastTimeTapped with the current time from
        /// the TimeSyncService singleton.
        /// </summary>
        public ProducerData(ProducerType producerType)
        {
            ProducerTypeID = (int)producerType;
            LastTimeTapped = TimeSyncService.Instance.Now;
        }

        /// <summary>
        /// TownData.AddProducerData files producers under this value. Changing it after the
        /// producer is added leaves the entry under the old key.
        /// </summary>
        [SerializeField]
        public int ProducerTypeID { get; set; }

        /// <summary>
        /// The private setter means only AddMoneySpent and ResetMoneySpent change this value.
        /// </summary>
        [SerializeField]
        public double MoneySpent {
            get { return _moneySpent; }
            private set {
                if (_moneySpent == value)
                    return;
                _moneySpent = value;
                notifyObservers(ObservableOptions.MoneySpent);
            }
        }

        /// <summary>
        /// Changed only through AddWorkersSpent and RemoveWorkers. Neither of them touches
        /// WorkerLevel except RemoveWorkers, which resets it.
        /// </summary>
        [SerializeField]
        public double WorkersSpent {
            get { return _workersSpent; }
            private set {
                if (_workersSpent == value)
                    return;
                _workersSpent = value;
                notifyObservers(ObservableOptions.WorkersSpent);
            }
        }

        /// <summary>
        /// Labour can be used for doing precessing at buildings. Each build will have a limit amount of labour it is able to generate at a time. Unused labour will be lost 
        /// when a limit is reached. UI labour populates based on unused labour resulting in a "charging" period for labour. 
        /// </summary>
        [SerializeField]
        public double CurrentLabour {
            get { return _currentLabour; }
            set {
                if (_currentLabour == value)
                    return;
                _currentLabour = value;
                notifyObservers(ObservableOptions.CurrentLabour);
            }
        }

        /// <summary>
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public TownData DataParent { get; set; }

        /// <summary>
        /// Determines global production multiplication at given production node. Level must be implemented at each node since each node has unique upgrade costs.
        /// </summary>
        [fsIgnore]
        public int OutputLevel {
            get { return _outputLevel; }
            set {
                if (_outputLevel == value)
                    return;
                _outputLevel = value;
                notifyObservers(ObservableOptions.OutputLevel);
            }
        }

        /// <summary>
        /// Labour generation becomes tap dependant when number of workers is 0. By adding workers, labour generation will no longer be tap dependant and region offload is activated. 
        /// Level must be implemented at each node since each node has unique worker costs.
        /// </summary>
        [fsIgnore]
        public int WorkerLevel {
            get { return _workerLevel; }
            set {
                if (_workerLevel == value)
                    return;
                _workerLevel = value;
                notifyObservers(ObservableOptions.WorkerLevel);
            }
        }

        /// <summary>
        /// Amount of labour required for the production of one product in a building. Some buildings will not be able to build anything unless the player builds more workers.
        /// This labour is required to create a product in any production chain of a selected building.
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public double ConstantLabourPerSecond {
            // Read-only here. SetLabourPerSecond writes this value and publishes
            // ConstantLabourPerSecond when it changes.
            get { return _labourPerSecond; }
        }

        /// <summary>
        /// Not saved. The value stays at the field's initial 10 until it is assigned.
        /// </summary>
        [fsIgnore]
        public double LabourNeededPerTick {
            get { return _labourNeededForTick; }
            set {
                if (_labourNeededForTick == value)
                    return;
                _labourNeededForTick = value;
                notifyObservers(ObservableOptions.LabourNeededPerTick);
            }
        }

        /// <summary>
        /// Denotes the amount of money this building passively produces. 
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public double ConstantMoneyPerTick {
            get { return _moneyPerTick; }
        }

        /// <summary>
        /// The temporary half of money per tick, written by SetMoneyPerTick. It has no observer key
        /// of its own; a change to it shows up only as TotalMoneyPerTick.
        /// </summary>
        [fsIgnore]
        public double TempMoneyPerTick {
            get { return _tempMoneyPerTick; }
        }

        /// <summary>
        /// Denotes the amount of glory this building passively produces.
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public double ConstantGloryPerTick {
            get { return _gloryPerTick; }
        }

        /// <summary>
        /// The temporary half of glory, written by SetGloryPerTick. Like the money half, it is
        /// published only through TotalGloryPerTick.
        /// </summary>
        [fsIgnore]
        public double TempGloryPerTick {
            get { return _tempGloryPerTick; }
        }

        /// <summary>
        /// Multiplier of product output.
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public double ProductOutput {
            // Changed only by SetProductOutput, which publishes TotalProductOutput and has no key
            // for this half alone.
            get { return _productOutput; }
        }

        /// <summary>
        /// Multiplier of product output.
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public double TempProductOutput {
            // The temporary half, added to ProductOutput in TotalProductOutput.
            get { return _tempProductOutput; }
        }


        /// <summary>
        /// The constant efficiency half. It is written only by SetProductionEfficiency, which has
        /// no key for this half alone.
        /// </summary>
        [fsIgnore]
        public float ProductionEfficiency {
            get { return _productionEfficiency; }
        }

        /// <summary>
        /// Passive multiplier for ProductionEfficiency.
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public float TapFactor {
            get { return _tapFactor; }
            set {
                if (_tapFactor == value)
                    return;
                _tapFactor = value;
                notifyObservers(ObservableOptions.TapFactor);
            }
        }

        [fsIgnore]
        public bool PrecursorProducersAreBuilt {
            get { return _precursorProducerAreBuilt; }
            set {
                if (_precursorProducerAreBuilt == value)
                    return;
                _precursorProducerAreBuilt = value;
                notifyObservers(ObservableOptions.PrecursorProducersAreBuilt);
            }
        }

        /// <summary>
        /// Determines that, if the output level now can be upgraded with an upgrade-kit.
        /// </summary>
        [fsIgnore]
        public bool OutputLevelUpgradePossible {
            get { return _outputLevelUpgradePossible; }
            set {
                if (_outputLevelUpgradePossible == value)
                    return;
                _outputLevelUpgradePossible = value;
                notifyObservers(ObservableOptions.OutputLevelUpgradePossible);
            }
        }

        /// <summary>
        /// Not saved and not observed. The public constructor sets it; otherwise it changes only
        /// when assigned directly.
        /// </summary>
        [fsIgnore]
        public DateTime LastTimeTapped { get; set; }

        /// <summary>
        /// A plain auto-property: assigning it notifies no observer.
        /// </summary>
        [fsIgnore]
        public double CurrentProducerCosts { get; set; }

        /// <summary>
        /// Registers the ObservableOptions keys with the base class through AddObservableOption,
        /// one call per key, in the same pattern for each.
        /// </summary>
        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.TotalLabourPerSecond);
            AddObservableOption(ObservableOptions.CurrentLabour);
            AddObservableOption(ObservableOptions.LabourNeededPerTick);
            AddObservableOption(ObservableOptions.ConstantLabourPerSecond);
            AddObservableOption(ObservableOptions.TotalGloryPerTick);
            AddObservableOption(ObservableOptions.TotalMoneyPerTick);
            AddObservableOption(ObservableOptions.ConstantGloryPerTick);
            AddObservableOption(ObservableOptions.ConstantMoneyPerTick);
            AddObservableOption(ObservableOptions.OutputLevel);
            AddObservableOption(ObservableOptions.WorkerLevel);
            AddObservableOption(ObservableOptions.MoneySpent);
            AddObservableOption(ObservableOptions.WorkersSpent);
            AddObservableOption(ObservableOptions.Tapped);
            AddObservableOption(ObservableOptions.TapFactor);
            AddObservableOption(ObservableOptions.TotalProductionEfficiency);
            AddObservableOption(ObservableOptions.TotalProductOutput);
            AddObservableOption(ObservableOptions.OutputLevelUpgradePossible);
            AddObservableOption(ObservableOptions.PrecursorProducersAreBuilt);
        }

        /// <summary>
        /// Adds to the current total with no lower limit, so a negative amount subtracts. An amount
        /// of 0 leaves the value equal, so nothing is published.
        /// </summary>
        public void AddMoneySpent(double amount)
        {
            MoneySpent = _moneySpent + amount;
        }

        /// <summary>
        /// Publishes MoneySpent only if the total was not already 0.
        /// </summary>
        public void ResetMoneySpent()
        {
            MoneySpent = 0;
        }

        /// <summary>
        /// Returns the spent workers truncated to an int and zeroes both counters; each counter
        /// notifies only if it changed. Example: WorkersSpent 3.7 and WorkerLevel 2 returns 3,
        /// publishes WorkersSpent and WorkerCount, and leaves both at 0.
        /// </summary>
        public int RemoveWorkers()
        {
            // Must be read before the reset below; otherwise the method would always return 0.
            var removedWorkers = (int)WorkersSpent;
            WorkersSpent = 0;
            WorkerLevel = 0;
            return removedWorkers;
        }

        /// <summary>
        /// Adds to WorkersSpent only; WorkerLevel is left as it is.
        /// </summary>
        public void AddWorkersSpent(double amount)
        {
            WorkersSpent = _workersSpent + amount;
        }

        /// <summary>
        /// The sum of the two values: the constant part plus the tap extra. For example, temp
        /// 1.5 + const 4 = 5.5.
        /// </summary>
        public double TotalLabourPerSecond {
            get { return _tempLabourPerSecond + _labourPerSecond; }
        }

        /// <summary>
        /// Updates each half only if it differs from the stored value. TotalLabourPerSecond is
        /// published whenever either half changed, and ConstantLabourPerSecond only when the
        /// constant half changed. Trace from const 4, temp 1.5: calling (4, 0) silently stores temp
        /// 0 and publishes only the total. Calling (5, 0) next publishes ConstantLabourPerSecond,
        /// then the total.
        /// </summary>
        public void SetLabourPerSecond(double constValue, double tempValue)
        {
            var tempEquals = _tempLabourPerSecond == tempValue;
            var constEquals = _labourPerSecond == constValue;

            if (tempEquals && constEquals)
                return;

            if (!tempEquals)
                _tempLabourPerSecond = tempValue;
            if (!constEquals) {
                _labourPerSecond = constValue;
                notifyObservers(ObservableOptions.ConstantLabourPerSecond);
            }

            // Fires even when the sum is unchanged. For example, going from (4, 1.5) to (5, 0.5)
            // keeps the total at 5.5 but still publishes it.
            notifyObservers(ObservableOptions.TotalLabourPerSecond);
        }

        /// <summary>
        /// The constant part plus the tap extra, like labour and glory.
        /// </summary>
        public double TotalMoneyPerTick {
            get { return _moneyPerTick + _tempMoneyPerTick; }
        }

        /// <summary>
        /// Same pattern as SetLabourPerSecond. ConstantMoneyPerTick is published before
        /// TotalMoneyPerTick, and only when the constant half changed.
        /// </summary>
        public void SetMoneyPerTick(double constValue, double tempValue)
        {
            var tempEquals = _tempMoneyPerTick == tempValue;
            var constEquals = _moneyPerTick == constValue;

            if (tempEquals && constEquals)
                return;

            if (!tempEquals)
                _tempMoneyPerTick = tempValue;
            if (!constEquals) {
                _moneyPerTick = constValue;
                notifyObservers(ObservableOptions.ConstantMoneyPerTick);
            }

            notifyObservers(ObservableOptions.TotalMoneyPerTick);

        }

        /// <summary>
        /// Like money, the temp glory value is added. For example, const 5
        /// + temp 2 = 7.
        /// </summary>
        public double TotalGloryPerTick {
            get { return _gloryPerTick + _tempGloryPerTick; }
        }

        /// <summary>
        /// Same pattern as money. Trace from const 5, temp 2: calling (5, 3) publishes only
        /// TotalGloryPerTick, now 8.
        /// </summary>
        public void SetGloryPerTick(double constValue, double tempValue)
        {
            var tempEquals = _tempGloryPerTick == tempValue;
            var constEquals = _gloryPerTick == constValue;
            if (tempEquals && constEquals)
                return;

            if (!tempEquals)
                _tempGloryPerTick = tempValue;
            if (!constEquals) {
                _gloryPerTick = constValue;
                notifyObservers(ObservableOptions.ConstantGloryPerTick);
            }

            notifyObservers(ObservableOptions.TotalGloryPerTick);

        }

        public double TotalProductOutput {
            get { return _productOutput + _tempProductOutput; }
        }

        /// <summary>
        /// Once either half differs, both halves are overwritten and only TotalProductOutput is
        /// published, even when the sum stays the same.
        /// </summary>
        public void SetProductOutput(double constValue, double tempValue)
        {
            var tempEquals = _tempProductOutput == tempValue;
            var constEquals = _productOutput == constValue;
            if (tempEquals && constEquals)
                return;

            _tempProductOutput = tempValue;
            _productOutput = constValue;

            notifyObservers(ObservableOptions.TotalProductOutput);
        }

        public float TotalProductionEfficiency {
            get { return _tempProductionEfficiencyBonus + _productionEfficiency; }
        }

        /// <summary>
        /// Unlike the other Set methods, this one compares the new sum with the old total and
        /// publishes only when the sum moved. Trace from const 1, temp 0.5 (total 1.5): calling
        /// (0.5, 1) stores both halves but stays silent, since the sum is still 1.5.
        /// </summary>
        public void SetProductionEfficiency(float constValue, float tempValue)
        {
            var tempEquals = _tempProductionEfficiencyBonus == tempValue;
            var constEquals = _productionEfficiency == constValue;
            if (tempEquals && constEquals)
                return;

            // Computed before the writes below, because TotalProductionEfficiency reads the very
            // fields they overwrite.
            var stayedTheSame = constValue + tempValue == TotalProductionEfficiency;
            _tempProductionEfficiencyBonus = tempValue;
            _productionEfficiency = constValue;

            if (!stayedTheSame)
                notifyObservers(ObservableOptions.TotalProductionEfficiency);
        }

        /// <summary>
        /// The first write for a type always publishes, even when the amount is 0; later writes
        /// publish only on a change. The key is "InputRequestAmount" followed by the ProductType
        /// name.
        /// </summary>
        public void SetRequestAmountOf(ProductType type, double amount)
        {
            double foundAmount;
            if (_requestAmount.TryGetValue(type, out foundAmount)) {
                if (foundAmount == amount)
                    return;
            }

            _requestAmount[type] = amount;
            notifyObservers(ObservableOptions.InputRequestAmount + type.ToString());
        }

        /// <summary>
        /// A type that was never set logs and returns 0, the same result as an explicit request of
        /// 0, so callers cannot tell the two apart.
        /// </summary>
        public double GetRequestAmountOf(ProductType type)
        {
            double amount;
            if (!_requestAmount.TryGetValue(type, out amount)) {
                // ProducerTypeID is cast back to ProducerType so the log shows the enum name. An
                // int with no defined member prints as a number.
                DevDebug.Log(string.Format("{0} is not requested by producer with location id {1}", type.ToString(), (ProducerType)ProducerTypeID));
                return 0;
            }
            else {
                return amount;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public void InvokeOnTickFinished()
        {
            if (OnTickFinished == null)
                return;
            OnTickFinished();
        }

        /// <summary>
        /// Raises only the event; it does not publish the Tapped observer key.
        /// </summary>
        public void InvokeOnTapped()
        {
            if (OnTapped == null)
                return;
            OnTapped();
        }
    }
}
