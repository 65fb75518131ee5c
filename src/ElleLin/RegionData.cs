/*
 * Holds one region's ID, its towns keyed by location ID and a count of unlocked towns that
 * notifies observers on change. FullSerializer versioning links it to RegionData_v1, and saved v1
 * data becomes this type through the constructor that takes the former data. Only RegionID is
 * marked SerializeField. Towns, ParentData and the town count are fsIgnore, so they must be set
 * again after deserialization.
 */
namespace ElleLin {

    using FullSerializer;
    using ElleLin.RegionData_v1;
    using CalraNex;
    using System.Collections.Generic;
    using UnityEngine;

    [fsObject(Version = "RegionData_v2", Previous = new[] { typeof(ElleLin.RegionData_v1.RegionData) })]
    public class RegionData : ObservableObject
    {
        public class ObservableOptions
        {
            public static readonly string CurrentNumberOfTowns = "CurrentNumberOfTowns";
        }

        private int _currentNumberOfTowns;

        public static readonly string SerializationKey = "RegionDatas";

        private RegionData()
        {
        }

        // Sets the count to 0, which equals the field default, so no CurrentNumberOfTowns
        // notification fires here.
        public RegionData(RegionName regionID)
        {
            RegionID = (int)regionID;
            Towns = new Dictionary<string, TownData>();
            CurrentNumberOfTowns = 0;
        }

        // Copies references: the v1 Towns dictionary becomes this instance's Towns rather than a
        // copy of it. The count copy notifies only when it is not 0.
        public RegionData(ElleLin.RegionData_v1.RegionData formerData)
        {
            ParentData = formerData.ParentData;
            RegionID = formerData.RegionID;
            Towns = formerData.Towns;
            CurrentNumberOfTowns = formerData.CurrentNumberOfTowns;            
        }

        [SerializeField]
        public int RegionID { get; set; }

        [fsIgnore]
        public Dictionary<string, TownData> Towns { get; set; }

        /// <summary>
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public KingdomData ParentData { get; set; }

        /// <summary>
        /// Used to find the proper number of towns unlocked in the current region. Contains important since each region has an increased number of situations/buildings 
        /// that are non available due to other "problematic" towns being unlocked
        /// Not serialized
        /// </summary>
        [fsIgnore]
        public int CurrentNumberOfTowns {
            get { return _currentNumberOfTowns; }
            set {
                if (_currentNumberOfTowns == value)
                    return;
                _currentNumberOfTowns = value;
                notifyObservers(ObservableOptions.CurrentNumberOfTowns);
            }
        }

        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.CurrentNumberOfTowns);
        }

        // Keyed by LocationID. Dictionary.Add throws on a duplicate location. Towns is null after
        // the parameterless constructor until it is assigned.
        public void AddTownData(TownData data)
        {
            Towns.Add(data.LocationID, data);
        }

        public IEnumerable<TownData> GetTownDatas()
        {
            return Towns.Values;
        }

        // Returns null for a location that is not in Towns.
        public TownData GetTownDataOfLocation(string location)
        {
            TownData town;
            Towns.TryGetValue(location, out town);
            return town;
        }
    }  
}
