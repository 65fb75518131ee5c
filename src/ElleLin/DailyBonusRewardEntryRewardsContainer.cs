/*
 * Displays a tile's reward. The reward config comes from the entry's current index, every reward
 * type uses the single default display prefab, and the sprite is the template's large image.
 */
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
	public class DailyBonusRewardEntryRewardsContainer : RewardsDisplay
	{
		[SerializeField] private DailyBonusRewardEntry _entry;
		[SerializeField] private RewardDisplay _defaultRewardDisplayPrefab;

		public override RewardConfig RewardConfig
		{
			get
			{
				return _entry.Reward;
			}
		}

		protected override RewardDisplay getRewardDisplayPrefabFor(RewardType type)
		{
			return _defaultRewardDisplayPrefab;
		}

		protected override Sprite getRewardSprite(RewardTemplate template)
		{
			return template.LargeImage;
		}
	}
}
