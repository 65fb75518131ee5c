/*
 * Holds float rates that tie diamonds to workers, build seconds, time warp seconds and building
 * material, plus a maximum diamond cost of 99999 by default. Json.NET sets the private fields from
 * opted-in JSON keys. The properties only read them, so each value stays fixed after loading. The
 * defaults range from 0.05 and 0.5 for the time-based rates up to 100 for a worker.
 */
using ElleLin;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class CurrencyConfig
    {
        [JsonProperty]
        [SerializeField]
        private float diamondsToWorker = 100f;

        [JsonProperty]
        [SerializeField]
        private float diamondsToBuildSecond = .05f;

        [JsonProperty]
        [SerializeField]
        private float diamondsToTimewarpSeconds = .5f;

        [JsonProperty]
        [SerializeField]
        private float maximumDiamondCost = 99999f;

        [JsonProperty]
        [SerializeField]
        private float diamondsToBuildingMaterial = 20f;

        public float MaximumDiamondCost
        {
            get
            {
                return maximumDiamondCost;
            }
        }

        public float DiamondsToTimewarpSeconds
        {
            get
            {
                return diamondsToTimewarpSeconds;
            }
        }

        public float DiamondsToBuildSecond
        {
            get
            {
                return diamondsToBuildSecond;
            }
        }

        public float DiamondsToWorker
        {
            get
            {
                return diamondsToWorker;
            }
        }

        public float DiamondsToBuildingMaterial
        {
            get
            {
                return diamondsToBuildingMaterial;
            }
        }
    }
}
