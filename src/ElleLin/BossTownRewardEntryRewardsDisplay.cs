/*
 * Lists the rewards of the linked BossTownDefaultRewardEntry's config, choosing a display prefab
 * for each reward type and using each template's RewardImage as its sprite.
 */
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
    public class BossTownRewardEntryRewardsDisplay : RewardsDisplay
    {
        [SerializeField]
        private BossTownDefaultRewardEntry _entry;

        [SerializeField]
        private RewardDisplay _itemRewardDisplayPrefab;

        [SerializeField]
        private RewardDisplay _defaultRewardDisplayPrefab;

        [SerializeField]
        private RewardDisplay _hoursRewardRewardDisplayPrefab;
        
        public override RewardConfig RewardConfig
        {
            get { return _entry.RewardConfig; }
        }

        protected override RewardDisplay getRewardDisplayPrefabFor(RewardType type)
        {
            // Building material and diamonds use the default prefab; eventful days, both time
            // warps and worker retraining use the item prefab; additional boss-town hours use the
            // hours prefab. Any type not listed falls back to the default prefab, so a new
            // RewardType shows with it until a case is added.
            switch (type)
            {
                case RewardType.BuildingMaterial:
                    return _defaultRewardDisplayPrefab;
                case RewardType.Diamonds:
                    return _defaultRewardDisplayPrefab;
                case RewardType.EventfulDays:
                    return _itemRewardDisplayPrefab;
                case RewardType.RegionTimeWarp:
                    return _itemRewardDisplayPrefab;
                case RewardType.RetrainWorkers:
                    return _itemRewardDisplayPrefab;
                case RewardType.TownTimeWarp:
                    return _itemRewardDisplayPrefab;
                case RewardType.AdditionalBossTownHours:
                    return _hoursRewardRewardDisplayPrefab;
                default:
                    return _defaultRewardDisplayPrefab;
            }
        }

        protected override Sprite getRewardSprite(RewardTemplate template)
        {
            return template.RewardImage;
        }
    }
}
