/*
 * Lists the blueprint configs, starting with one default BluePrintConfig and exposing the live
 * list for enumeration.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class BluePrintsConfig
    {
        /// <summary>
        /// Replace makes Json.NET build a fresh list from the JSON, so the default blueprint is
        /// dropped rather than kept ahead of the loaded ones.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        [SerializeField]
        private List<BluePrintConfig> bluePrintConfigs = new List<BluePrintConfig>()
        {
            new BluePrintConfig()
        };

        public IEnumerable<BluePrintConfig> BluePrintConfigs
        {
            get
            {
                return bluePrintConfigs;
            }
        }
    }
}
