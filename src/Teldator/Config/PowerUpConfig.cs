/*
 * Bundles four nested configs: item costs, manager costs, eventful days and time warps. Each is
 * created with its defaults, so none is null after construction. By default Json.NET reuses
 * existing objects, so it populates these instances in place from the matching JSON objects, and a
 * section left out of the JSON keeps its defaults. The getters return the same instances on every
 * call.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class PowerUpConfig
    {
        [JsonProperty]
        [SerializeField]
        private ItemCostConfig itemCost = new ItemCostConfig();

        [JsonProperty]
        [SerializeField]
        private ManagerCostConfig managerCost = new ManagerCostConfig();

        [JsonProperty]
        [SerializeField]
        private EventfulDaysConfig eventfulDays = new EventfulDaysConfig();

        [JsonProperty]
        [SerializeField]
        private TimeWarpConfig timeWarps = new TimeWarpConfig();

        public EventfulDaysConfig EventfulDays
        {
            get
            {
                return eventfulDays;
            }
        }

        public TimeWarpConfig TimeWarps
        {
            get
            {
                return timeWarps;
            }
        }

        public ItemCostConfig ItemCost
        {
            get
            {
                return itemCost;
            }
        }

        public ManagerCostConfig ManagerCost
        {
            get
            {
                return managerCost;
            }
        }
    }
}
