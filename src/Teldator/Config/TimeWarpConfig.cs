/*
 * Holds two time warp durations loaded from JSON: a town one defaulting to 14400 and a region one
 * defaulting to 3600, a quarter of the town value. Read as seconds, these are four hours and one
 * hour.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TimeWarpConfig
    {
        [JsonProperty]
        [SerializeField]
        private float townTimewarpDuration = 14400f;

        [JsonProperty]
        [SerializeField]
        private float regionTimewarpDuration = 3600f;

        public float RegionTimewarpDuration
        {
            get
            {
                return regionTimewarpDuration;
            }
        }

        public float TownTimewarpDuration
        {
            get
            {
                return townTimewarpDuration;
            }
        }
    }
}
