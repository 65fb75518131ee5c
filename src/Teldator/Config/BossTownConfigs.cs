/*
 * Configures boss towns. The outer class keys a BossTownConfig by BossTownType and holds the cost
 * and length of a time extension. Each BossTownConfig holds level-keyed rewards, a repeating
 * reward with its start level and step, an unlock level and a reset time. RewardConfig maps each
 * RewardType to an amount. All three classes are filled by Json.NET from opted-in fields, and
 * their getters hand out the live dictionaries and objects, so a change made by one caller is seen
 * by every reader.
 */
using ElleLin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class BossTownConfigs
    {
        /// <summary>
        /// Seeded with one default entry. Json.NET merges loaded towns into this dictionary, so
        /// that entry stays unless the JSON gives the same key.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Dictionary<BossTownType, BossTownConfig> bossTowns = new Dictionary<BossTownType, BossTownConfig>()
        {
            {
                BossTownType.GrasSettingBoss, new BossTownConfig()
            }
        };

        [JsonProperty]
        [SerializeField]
        private double costsToAddTime = 150;

        /// <summary>
        /// 1 * 24 * 60 * 60 is 86400, one day in seconds.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private double additionalTimeInSeconds = 1 * 24 * 60 * 60;


        public Dictionary<BossTownType, BossTownConfig> BossTowns {
            get {
                return bossTowns;
            }
        }

        public double CostsToAddTime {
            get {                
                return costsToAddTime;
            }
        }

        public double AdditionalTimeInSeconds {
            get {
                return additionalTimeInSeconds;
            }
        }
    }


    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class BossTownConfig
    {
        /// <summary>
        /// Starts empty, so a town whose JSON has no rewards has none at all, and lookups by level
        /// must expect missing keys.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Dictionary<int, RewardConfig> rewards = new Dictionary<int, RewardConfig>();

        [JsonProperty]
        [SerializeField]
        private int minLevelContiniousReward = 50;

        [JsonProperty]
        [SerializeField]
        private int continiousRewardLevelStep = 1;

        /// <summary>
        /// Unlike rewards, this defaults to a RewardConfig with all nine amounts at zero, so it is
        /// not null unless the JSON sets it to null.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private RewardConfig continiousReward = new RewardConfig();

        [JsonProperty]
        [SerializeField]
        private int levelToUnlockNextSetting = 40;

        /// <summary>
        /// 72 * 60 * 60 is 259200 seconds, three days.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private double timeTillResetInSecond = 72 * 60 * 60;


        public Dictionary<int, RewardConfig> Rewards
        {
            get
            {
                return rewards;
            }
        }

        public int MinLevelContiniousReward
        {
            get
            {
                return minLevelContiniousReward;
            }
        }

        public int ContiniousRewardLevelStep
        {
            get
            {
                return continiousRewardLevelStep;
            }
        }

        public RewardConfig ContiniousReward
        {
            get
            {
                return continiousReward;
            }
        }

        public int LevelToUnlockNextSetting
        {
            get
            {
                return levelToUnlockNextSetting;
            }
        }

        public double TimeTillResetInSecond
        {
            get
            {
                return timeTillResetInSecond;
            }
        }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class RewardConfig
    {
        /// <summary>
        /// Seeds all nine RewardType keys with 0, so reading Rewards[type] for any of them works
        /// even when the JSON lists only some. Loaded values overwrite the zeros.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Dictionary<RewardType, double> rewards = new Dictionary<RewardType, double>()
        {
            {RewardType.Diamonds, 0},
            {RewardType.BuildingMaterial, 0},
            {RewardType.EventfulDays, 0},
            {RewardType.RegionTimeWarp, 0},
            {RewardType.TownTimeWarp, 0},
            {RewardType.RetrainWorkers, 0},
            {RewardType.AdditionalBossTownHours, 0},
            {RewardType.ProducerCardFragment, 0},
            {RewardType.PremiumTime, 0},
        };

        public Dictionary<RewardType, double> Rewards
        {
            get
            {
                return rewards;
            }
        }

    }
}
