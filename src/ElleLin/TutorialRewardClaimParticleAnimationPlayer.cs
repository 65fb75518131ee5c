/*
 * Plays reward particles when TutorialsData reports a change to LastTutorialReward, using that
 * stored config and each template's center animation.
 */
using System.ComponentModel;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    public class TutorialRewardClaimParticleAnimationPlayer : RewardParticleAnimationPlayer
    {
        private TutorialsData _tutorialsData;

        [Inject]
        private void Construct(KingdomDataRepository dataRepository)
        {
            _tutorialsData = dataRepository.Data.TutorialsData;
        }

        protected virtual void Start()
        {
            // Subscribed in Start, after Construct has set _tutorialsData.
            _tutorialsData.PropertyChanged += onTutorialsDataChange;
        }

        protected override void OnDestroy()
        {
            // The base stops pending coroutines before the handler is removed.
            base.OnDestroy();
            _tutorialsData.PropertyChanged -= onTutorialsDataChange;
        }

        private void onTutorialsDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Changes to other properties are ignored.
            if (args.PropertyName != TutorialsData.ObservableOptions.LastTutorialReward)
                return;
            playParticleEffects();
        }

        protected override RewardConfig getRewardConfig()
        {
            // A null value makes the base skip playback.
            return _tutorialsData.LastTutorialReward;
        }

        protected override UIParticleAnimationTemplate chooseAnimationTemplate(RewardTemplate rewardTemplate)
        {
            return rewardTemplate.RewardCenterParticleAnimationTemplate;
        }
    }
}
