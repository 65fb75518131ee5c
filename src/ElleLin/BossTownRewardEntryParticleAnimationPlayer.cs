/*
 * Feeds the base claim-particle player the reward config of the linked BossTownDefaultRewardEntry,
 * and always plays each reward template's finger-position particle animation.
 */
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
    public class BossTownRewardEntryParticleAnimationPlayer : RewardEntryClaimParticleAnimationPlayer
    {
        [SerializeField]
        private BossTownDefaultRewardEntry _bossTownDefaultRewardEntry;

        protected override UIParticleAnimationTemplate chooseAnimationTemplate(RewardTemplate rewardTemplate)
        {
            return rewardTemplate.RewardFingerPositionParticleAnimationTemplate;
        }

        protected override RewardConfig getRewardConfig()
        {
            return _bossTownDefaultRewardEntry.RewardConfig;
        }
    }
}
