/*
 * Carries ad pacing settings loaded from JSON: two switches, each paired with the float it names,
 * plus a flag for resetting a pool on start. Only the private fields are serialized, and the
 * properties are read-only, so values change only through deserialization or Unity's serialized
 * data.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class AdsConfig
    {
        /// <summary>
        /// Both switches default to false, while resetPoolOnStart defaults to true. The paired
        /// values 300 and 3 are present either way.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private bool useSecondsBetweenAds;

        [JsonProperty]
        [SerializeField]
        private bool usePoolSize;

        [JsonProperty]
        [SerializeField]
        private float secondsBetweenAds = 300f;

        [JsonProperty]
        [SerializeField]
        private float poolSize = 3f;

        [JsonProperty]
        [SerializeField]
        private bool resetPoolOnStart = true;

        public float SecondsBetweenAds
        {
            get
            {
                return secondsBetweenAds;
            }
        }

        public float PoolSize
        {
            get
            {
                return poolSize;
            }
        }

        public bool UseSecondsBetweenAds
        {
            get
            {
                return useSecondsBetweenAds;
            }
        }

        public bool UsePoolSize
        {
            get
            {
                return usePoolSize;
            }
        }

        public bool ResetPoolOnStart
        {
            get
            {
                return resetPoolOnStart;
            }
        }
    }
}
