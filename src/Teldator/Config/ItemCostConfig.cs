/*
 * Maps four InventoryItemType values to int costs, each 100 by default, with JSON entries merged
 * into this dictionary.
 */
using ElleLin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemCostConfig
    {
        [JsonProperty]
        [SerializeField]
        private Dictionary<InventoryItemType, int> costs = new Dictionary<InventoryItemType, int>{
            {InventoryItemType.EventfulDays, 100},
            {InventoryItemType.RegionTimeWarp, 100},
            {InventoryItemType.RetrainWorkers, 100},
            {InventoryItemType.TownTimeWarp, 100},
        };

        /// <summary>
        /// The indexer reads the dictionary directly, so any item type neither seeded nor loaded
        /// throws KeyNotFoundException.
        /// </summary>
        public int this[InventoryItemType index]
        {
            get
            {
                return costs[index];
            }
        }

    }
}
