/*
 * Maps achievement keys to their AchievementConfig. It is seeded with 27 keys: nine categories,
 * each with the suffixes _1 to _3, and every entry is a separate default instance. With its
 * default object creation handling, Json.NET reuses this dictionary when deserializing. JSON
 * entries therefore replace or add to the seeded ones, and keys the JSON omits keep their
 * defaults. The indexer reads and writes that same live dictionary.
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
    public class AchievementsConfig
    {
        /// <summary>
        /// Each value is its own new AchievementConfig, so replacing one key's config through the
        /// indexer setter never touches another key's entry.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Dictionary<string, AchievementConfig> achievements = new Dictionary<string, AchievementConfig>{
            {"buildBuildings_1", new AchievementConfig()},
            {"buildBuildings_2", new AchievementConfig()},
            {"buildBuildings_3", new AchievementConfig()},
            {"tapsOnTapButton_1", new AchievementConfig()},
            {"tapsOnTapButton_2", new AchievementConfig()},
            {"tapsOnTapButton_3", new AchievementConfig()},
            {"buildTowns_1", new AchievementConfig()},
            {"buildTowns_2", new AchievementConfig()},
            {"buildTowns_3", new AchievementConfig()},
            {"levelOfTown_1", new AchievementConfig()},
            {"levelOfTown_2", new AchievementConfig()},
            {"levelOfTown_3", new AchievementConfig()},
            {"producerOutputLevel_1", new AchievementConfig()},
            {"producerOutputLevel_2", new AchievementConfig()},
            {"producerOutputLevel_3", new AchievementConfig()},
            {"actionEventsPlayed_1", new AchievementConfig()},
            {"actionEventsPlayed_2", new AchievementConfig()},
            {"actionEventsPlayed_3", new AchievementConfig()},
            {"workersSet_1", new AchievementConfig()},
            {"workersSet_2", new AchievementConfig()},
            {"workersSet_3", new AchievementConfig()},
            {"earnMoney_1", new AchievementConfig()},
            {"earnMoney_2", new AchievementConfig()},
            {"earnMoney_3", new AchievementConfig()},
            {"kingdomLevel_1", new AchievementConfig()},
            {"kingdomLevel_2", new AchievementConfig()},
            {"kingdomLevel_3", new AchievementConfig()},
        };

        /// <summary>
        /// Reading a key that is not present throws KeyNotFoundException, and a null key throws
        /// ArgumentNullException. The setter adds an unknown key or overwrites an existing one.
        /// </summary>
        public AchievementConfig this[string index]
        {
            get
            {
                return achievements[index];
            }
            set
            {
                achievements[index] = value;
            }
        }

    }
}
