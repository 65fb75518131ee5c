/*
 * Grants premium time on a tutorial's first invocation. It builds a config holding only
 * PremiumTime, stores it as the last tutorial reward, and claims it.
 */
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TutorialAddPremiumOnStart : MonoBehaviour
    {
        [SerializeField] TutorialViewModel _tutorial;
        /// <summary>
        /// Passed through RewardService as a float to PremiumTimeService.GrantBonus, without the
        /// rounding that other rewards get.
        /// </summary>
        [SerializeField] private float _premiumTime = 86400;

        private RewardService _rewardService;
        private TutorialsData _tutorialsData;
        
        [Inject]
        private void Construct(RewardService rewardService, KingdomDataRepository dataRepository)
        {
            _rewardService = rewardService;
            _tutorialsData = dataRepository.Data.TutorialsData;
        }

        protected virtual void Start()
        {
            if (_tutorial.FirstInvoke)
            {
                claimReward();
            }
        }

        private void claimReward()
        {
            RewardConfig rewardConfig = new RewardConfig();
            rewardConfig.Rewards[RewardType.PremiumTime] = _premiumTime;
            // Stored before claiming. When TutorialsData reports this property change,
            // TutorialRewardClaimParticleAnimationPlayer plays effects from this config.
            _tutorialsData.LastTutorialReward = rewardConfig;
            _rewardService.ClaimReward(rewardConfig);
        }
    }
}
