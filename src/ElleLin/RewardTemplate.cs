/*
 * Designer-made asset that describes one reward type: its small and large sprites and three
 * particle animation templates, all exposed read-only. RewardTemplates looks these up by
 * RewardType. RewardsDisplay subclasses pick a sprite from one, and RewardParticleAnimationPlayer
 * subclasses pick an animation template; the tutorial player uses the center one.
 */
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "RewardTemplate", menuName = "King's Glory/RewardTemplate", order = 0)]
    public class RewardTemplate : ScriptableObject
    {
        /// <summary>
        /// Lookup key for RewardTemplates.GetTemplateOf; only the first template with a given type
        /// is ever found.
        /// </summary>
        [SerializeField] private RewardType _rewardType;
        [SerializeField] private Sprite _rewardImage;
        [SerializeField] private Sprite _largeRewardImage;
        [SerializeField] private UIParticleAnimationTemplate _rewardFingerPositionParticleAnimationPrefab;
        [SerializeField] private UIParticleAnimationTemplate _rewardLargeParticleAnimationPrefab;
        [SerializeField] private UIParticleAnimationTemplate _rewardCenterParticleAnimationPrefab;

        public RewardType RewardType => _rewardType;
        public Sprite RewardImage => _rewardImage;
        public Sprite LargeImage => _largeRewardImage;
        public UIParticleAnimationTemplate RewardFingerPositionParticleAnimationTemplate => _rewardFingerPositionParticleAnimationPrefab; 
        public UIParticleAnimationTemplate RewardLargeParticleAnimationPrefab => _rewardLargeParticleAnimationPrefab; 
        public UIParticleAnimationTemplate RewardCenterParticleAnimationTemplate => _rewardCenterParticleAnimationPrefab; 
    }
}
