/*
 * Holds one achievement's threshold and reward as doubles that Json.NET fills only from the
 * opted-in private fields, keeping 5 for both when the JSON omits them. With the defaults,
 * ToString prints "AchievementConfig Max 5 / Reward 5".
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class AchievementConfig
    {
        [JsonProperty]
        [SerializeField]
        private double max = 5;

        [JsonProperty]
        [SerializeField]
        private double reward = 5;

        public double Max
        {
            get
            {
                return max;
            }
        }

        public double Reward
        {
            get
            {
                return reward;
            }
        }

        public override string ToString()
        {
            return "AchievementConfig Max " + Max + " / Reward " + Reward;
        }
    }
}
