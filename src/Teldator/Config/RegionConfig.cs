/*
 * Maps town keys to TownConfig and starts empty. The indexer reads or replaces entries, and
 * reading an absent key throws KeyNotFoundException.
 */
namespace Teldator.Config
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class RegionConfig
    {
        [JsonProperty] [SerializeField] private Dictionary<string, TownConfig> towns = new Dictionary<string, TownConfig>();

        public TownConfig this[string index]
        {
            get { return this.towns[index]; }
            set { this.towns[index] = value; }
        }
    }
}
