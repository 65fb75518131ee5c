/*
 * Saved state of one region, identified by RegionID (a RegionName cast to int). It holds its towns
 * keyed by location ID, selection, camera and trade network data, and a reference to its parent
 * KingdomData. Only CurrentNumberOfTowns is observable; its setter skips equal values and notifies
 * under the key registered in initObserverOptions. Every member except RegionID is marked
 * fsIgnore, so FullSerializer writes only the ID.
 */
using CalraNex;
using UnityEngine;
using System.Collections.Generic;

using FullSerializer;

namespace ElleLin.RegionData_v1
{
    [fsObject("RegionData_v1")]
    public class RegionData : ObservableObject
    {
        public static readonly string SerializationKey = "RegionDatas";

        public class ObservableOptions
        {
            public static readonly string CurrentNumberOfTowns = "CurrentNumberOfTowns";
        }

        [SerializeField]
        public int RegionID { get; set; }

        [fsIgnore]
        public Dictionary<string, TownData> Towns { get; set; }

        [fsIgnore]
        public ObjectSelectionData ObjectSelectionData { get; set; }

        [fsIgnore]
        public CameraSaveData CameraSaveData { get; set; }

        [fsIgnore]
        public KingdomData ParentData { get; set; }

        [fsIgnore]
        public TradeNetworkData TradeNetwork { get; set; }

        private int _currentNumberOfTowns;
        [fsIgnore]
        public int CurrentNumberOfTowns
        {
            get
            {
                return _currentNumberOfTowns;
            }
            set
            {
                if (_currentNumberOfTowns == value)
                {
                    return;
                }
                _currentNumberOfTowns = value;
                notifyObservers(ObservableOptions.CurrentNumberOfTowns);
            }
        }

        /// <summary>
        /// Leaves Towns and the other data objects null; only the public constructor creates them.
        /// </summary>
        private RegionData()
        {

        }

        public RegionData(RegionName regionID)
        {
            RegionID = (int)regionID;

            Towns = new Dictionary<string, TownData>();
            ObjectSelectionData = new ObjectSelectionData();
            CameraSaveData = new CameraSaveData();

            TradeNetwork = null;

            // The count is already 0, so this raises no notification.
            CurrentNumberOfTowns = 0;
        }

        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.CurrentNumberOfTowns);
        }

        public void AddTownData(TownData data)
        {
            // Dictionary.Add throws on a second town with the same LocationID.
            Towns.Add(data.LocationID, data);
        }

        public IEnumerable<TownData> GetTownDatas()
        {
            return Towns.Values;
        }

        public TownData GetTownDataOfLocation(string location)
        {
            TownData result;
            // Returns null when no town is stored for that location.
            Towns.TryGetValue(location, out result);
            return result;
        }
    }
}
