/*
 * Maps tutorial popup keys to the RewardConfig each grants, seeded with three keys whose rewards
 * are all zero. JSON entries replace or add to these, and the getter exposes the live dictionary,
 * so callers reading keys that are not seeded should use TryGetValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialsConfig
    {
        [JsonProperty]
        [SerializeField]
        private Dictionary<string, RewardConfig> tutorialRewards = new Dictionary<string, RewardConfig>()
        {
            {"BuildChruchInFirstTownPopup", new RewardConfig() },
            {"BuildSixthTownPopup", new RewardConfig() },
            {"ReachEndOfIslandPopup", new RewardConfig() },
        };

        public Dictionary<string, RewardConfig> TutorialRewards
        {
            get
            {
                return tutorialRewards;
            }
        }
    }
}
