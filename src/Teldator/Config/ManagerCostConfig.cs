/*
 * Gives an int cost for the Distribute and Maximize UsageType values, 100 each unless the JSON
 * overrides them. The indexer reads the dictionary directly, so any other UsageType throws
 * KeyNotFoundException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ManagerCostConfig
    {
        [JsonProperty]
        [SerializeField]
        private Dictionary<UsageType, int> costs = new Dictionary<UsageType, int>{
            {UsageType.Distribute, 100},
            {UsageType.Maximize, 100}
        };

        public int this[UsageType index]
        {
            get
            {
                return costs[index];
            }
        }
    }
}
