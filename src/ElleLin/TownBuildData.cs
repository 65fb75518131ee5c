/*
 * Serializable build state of a town that announces its changes. Each observable setter ignores a
 * value equal to the current one; otherwise it stores the value and raises PropertyChanged with a
 * name from ObservableOptions, which listeners compare against. TimeBuildingStarted raises no
 * event, and EnoughCurrencyToBuild is kept out of FullSerializer data.
 */
using FullSerializer;
using System;
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Versioned FullSerializer type name under which instances are saved and loaded.
    /// </summary>
    [fsObject("TownBuildData_v1")]
    public class TownBuildData : INotifyPropertyChanged
    {
        /// <summary>
        /// Names carried in PropertyChangedEventArgs. Listeners such as DisplayOnTownBuild compare
        /// against these fields, so changing a value here changes what they receive.
        /// </summary>
        public class ObservableOptions
        {
            public static readonly string BuildingStarted = nameof(BuildingStarted);
            public static readonly string ReadyToFinishBuilding = nameof(ReadyToFinishBuild);
            public static readonly string TimeBuildingIsFinished = nameof(TimeBuildingIsFinished);
            public static readonly string EnoughCurrencyToBuild = nameof(EnoughCurrencyToBuild);
            public static readonly string Built = nameof(Built);
        }

        /// <summary>
        /// Key string for this type's saved data.
        /// </summary>
        public static readonly string SerializationKey = "TownBuildDatas";

        private bool _buildingStarted = false;
        private bool _readyToFinishBuild = false;
        private bool _built = false;
        private bool _enoughCurrencyToBuild = false;
        /// <summary>
        /// Defaults to the synced current time, so TimeSyncService.Instance has to exist whenever
        /// an instance is created.
        /// </summary>
        private DateTime _timeTownBuildingIsFinished = TimeSyncService.Instance.Now;

        public event PropertyChangedEventHandler PropertyChanged;

        [UnityEngine.SerializeField]
        public bool BuildingStarted { 
            get { return _buildingStarted; }
            set 
            {
                // Returning early on an equal value means repeated assignments raise no event, so
                // listeners hear only real changes.
                if (_buildingStarted == value) return;
                _buildingStarted = value;
                notifyPropertyChanged(ObservableOptions.BuildingStarted);
            }
        }
        [UnityEngine.SerializeField]
        public bool ReadyToFinishBuild {
            get { return _readyToFinishBuild; }
            set 
            {
                if (_readyToFinishBuild == value) return;
                _readyToFinishBuild = value;
                notifyPropertyChanged(ObservableOptions.ReadyToFinishBuilding);
            }
        }
        [UnityEngine.SerializeField]
        public bool Built { 
            get { return _built; } 
            set 
            {
                if (_built == value) return;
                _built = value;
                notifyPropertyChanged(ObservableOptions.Built);
            }
        }
        [UnityEngine.SerializeField]
        public DateTime TimeTownBuildingIsFinished 
        {
            get { return _timeTownBuildingIsFinished; }
            set 
            {
                if (_timeTownBuildingIsFinished == value) return;
                _timeTownBuildingIsFinished = value;
                notifyPropertyChanged(ObservableOptions.TimeBuildingIsFinished);
            }
        }
        [UnityEngine.SerializeField]
        public DateTime TimeBuildingStarted { get; set; }
        /// <summary>
        /// Not part of FullSerializer data, so its value is only what runtime code sets.
        /// </summary>
        [fsIgnore]
        public bool EnoughCurrencyToBuild 
        {
            get { return _enoughCurrencyToBuild; }
            set
            {
                if (_enoughCurrencyToBuild == value) return;
                _enoughCurrencyToBuild = value;
                notifyPropertyChanged(ObservableOptions.EnoughCurrencyToBuild);
            }
        }


        private void notifyPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because invoking an event that has none would throw.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
