/*
 * Top-level saved kingdom state: hard currency, level, action events played, town-build currency,
 * last save time, user data and regions keyed by region ID. The four observable values change
 * through setters that skip equal values and call notifyObservers with the matching
 * ObservableOptions key, and initObserverOptions registers those same four keys. Members marked
 * fsIgnore (regions, tutorial and loaded-scene data, the side-menu flag and the level field) are
 * skipped by FullSerializer, and the type is serialized under the name "KingdomData_v1".
 */
using System;
using CalraNex;
using UnityEngine;
using FullSerializer;
using System.Collections.Generic;

namespace ElleLin.KingdomData_v1
{
    [fsObject("KingdomData_v1")]
    public class KingdomData : ObservableObject
    {
        public static readonly string SerializationKey = "KingdomData";

        public class ObservableOptions
        {
            public static readonly string HardCurrency = "HardCurrency";
            public static readonly string Level = "Level";
            public static readonly string ActionEventsPlayed = "ActionEventsPlayed";
            public static readonly string TownBuildCurrencyAmount = "TownBuildCurrencyAmount";
        }

        [SerializeField]
        public DateTime DateSinceLastSave { get; set; }

        [SerializeField]
        public double HardCurrencyStock
        {
            get { return _hardCurrencyStock; }
            set
            {
                if (_hardCurrencyStock == value)
                {
                    return;
                }
                _hardCurrencyStock = value;
                notifyObservers(ObservableOptions.HardCurrency);
            }
        }

        [fsIgnore]
        public bool SideMenuOpen { get; set; }

        [SerializeField]
        public double TapButtonTapped { get; set; }

        public int ActionEventsPlayed
        {
            get
            {
                return _actionEventsPlayed;
            }
            set
            {
                if (_actionEventsPlayed == value)
                {
                    return;
                }
                _actionEventsPlayed = value;
                notifyObservers(ObservableOptions.ActionEventsPlayed);
            }
        }

        [fsIgnore]
        public Dictionary<int, RegionData> Regions { get; set; }

        [fsIgnore]
        public TutorialsData TutorialsData { get; set; }

        [fsIgnore]
        public LoadedScenesData LoadedScenesData { get; set; }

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
                notifyObservers(ObservableOptions.Level);
            }
        }

        [SerializeField]
        public double TownBuildCurrencyAmount
        {
            get
            {
                return _townBuildCurrencyAmount;
            }
            set
            {
                if (_townBuildCurrencyAmount == value)
                {
                    return;
                }
                _townBuildCurrencyAmount = value;
                notifyObservers(ObservableOptions.TownBuildCurrencyAmount);
            }
        }

        [SerializeField]
        private UserData _userData = UserData.New;

        private double _hardCurrencyStock;
        [SerializeField]
        private int _actionEventsPlayed;
        /// <summary>
        /// Because of fsIgnore, FullSerializer neither writes nor reads the level.
        /// </summary>
        [fsIgnore]
        private int _level;
        private double _townBuildCurrencyAmount;

        public KingdomData()
        {
            // These values already equal the field defaults, so the setter guards return early and
            // no notifications fire during construction.
            TownBuildCurrencyAmount = 0;
            SideMenuOpen = false;
            HardCurrencyStock = 0;
            
            // The last-save time starts at TimeSyncService's current time rather than the DateTime
            // default.
            DateSinceLastSave = TimeSyncService.Instance.Now;
            TutorialsData = new TutorialsData();
            LoadedScenesData = new LoadedScenesData();

            Regions = new Dictionary<int, RegionData>();
            Level = 0;
            // Assigned to the field directly, bypassing the setter and its notification.
            _actionEventsPlayed = 0;
        }

        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.HardCurrency);
            AddObservableOption(ObservableOptions.Level);
            AddObservableOption(ObservableOptions.ActionEventsPlayed);
            AddObservableOption(ObservableOptions.TownBuildCurrencyAmount);
        }

        public void AddRegionData(RegionData data)
        {
            // Dictionary.Add throws if a region with the same RegionID is already present.
            Regions.Add(data.RegionID, data);
        }

        public IEnumerable<RegionData> GetRegionDatas()
        {
            return Regions.Values;
        }

        public RegionData GetRegionDataOfType(int regionID)
        {
            // The int overload casts to RegionName and back to int for the lookup, so any int is
            // accepted even without a matching enum member.
            return GetRegionDataOfType((RegionName)regionID);
        }

        public RegionData GetRegionDataOfType(RegionName regionContent)
        {
            RegionData result;
            // TryGetValue leaves result null when the ID is absent, so a missing region returns
            // null rather than throwing.
            Regions.TryGetValue((int)regionContent, out result);
            return result;
        }

        public UserData UserData
        {
            get
            {
                return _userData;
            }
        }
    }
}
