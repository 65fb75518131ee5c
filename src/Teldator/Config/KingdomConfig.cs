/*
 * Top of the config tree that maps region keys to RegionConfig. A new instance holds one default
 * region under key "1". The indexer reads or replaces entries, and reading an absent key throws
 * KeyNotFoundException.
 */
namespace Teldator.Config
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class KingdomConfig
    {
        [JsonProperty]
        [SerializeField]
        private Dictionary<string, RegionConfig> regions;

        public KingdomConfig()
        {
            this.regions = new Dictionary<string, RegionConfig>
            {
                {"1", new RegionConfig()},
            };
        }

        public RegionConfig this[string index]
        {
            get { return this.regions[index]; }
            set { this.regions[index] = value; }
        }
    }
}
