/*
 * Stores two town-wide float factors, 1 and 0.05 by default, that Json.NET loads from opted-in
 * fields. The properties only read them, so any different value must come from the JSON or Unity's
 * serialized data.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class GlobalTownConfig
    {
        [JsonProperty]
        [SerializeField]
        private float buildingCurrencyForLevel = 1;

        [JsonProperty]
        [SerializeField]
        private float levelToTradingPower = 0.05f;

        public float BuildingCurrencyForLevel
        {
            get
            {
                return buildingCurrencyForLevel;
            }
        }

        public float LevelToTradingPower
        {
            get
            {
                return levelToTradingPower;
            }
        }
    }
}
