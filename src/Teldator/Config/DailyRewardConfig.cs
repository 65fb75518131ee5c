/*
 * Pairs one RewardConfig, whose nine reward amounts default to zero, with an int frequency
 * defaulting to 10. Both come from JSON and are read-only afterwards, and Reward returns the live
 * object.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class DailyRewardConfig
    {
        [JsonProperty]
        [SerializeField]
        private RewardConfig reward = new RewardConfig();

        [JsonProperty]
        [SerializeField]
        private int frequency = 10;

        public RewardConfig Reward
        {
            get
            {
                return reward;
            }
        }

        public int Frequency
        {
            get
            {
                return frequency;
            }
        }
    }
}
