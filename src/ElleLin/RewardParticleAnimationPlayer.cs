/*
 * Turns a reward config into staggered UI particle animations; subclasses supply the config and
 * choose which template of a RewardTemplate to use. Each positive reward gets its animation data
 * built at once. A coroutine on the shared AsyncProcessor then waits that reward's delay and
 * pushes the data into the repository that plays it. Coroutine handles are kept so OnDestroy can
 * stop those still waiting.
 */
using System.Collections;
using System.Collections.Generic;
using Teldator.Config;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class RewardParticleAnimationPlayer : MonoBehaviour
    {
        [SerializeField] private float _effectCreationTimeGap;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private RewardTemplates _rewardTemplates;
        private AsyncProcessor _asyncProcessor;
        /// <summary>
        /// Handles of coroutines started on _asyncProcessor rather than on this component, so
        /// disabling this object does not stop them.
        /// </summary>
        private List<Coroutine> _routines = new List<Coroutine>();

        [Inject]
        private void Construct(UIParticleAnimationDataCreationService particleAnimationDataCreator, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository, RewardTemplates rewardTemplates,
            AsyncProcessor asyncProcessor)
        {
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _rewardTemplates = rewardTemplates;
            _asyncProcessor = asyncProcessor;
        }

        protected virtual void OnDestroy()
        {
            foreach (Coroutine routine in _routines)
            {
                // _asyncProcessor stays null if injection never ran.
                if (routine != null && _asyncProcessor != null)
                    _asyncProcessor.StopCoroutine(routine);
            }
        }

        protected void playParticleEffects()
        {
            if (getRewardConfig() == null)
                return;

            // The delay grows only for rewards that get an animation. With a 0.2 gap and amounts
            // 5, 0 and 3, the delays are 0 and 0.2.
            float singleRewardDelay = 0;
            foreach (KeyValuePair<RewardType, double> reward in getRewardConfig().Rewards)
            {
                if (reward.Value <= 0)
                    continue;
                RewardTemplate rewardTemplate = _rewardTemplates.GetTemplateOf(reward.Key);
                // A missing template ends the whole loop, so later rewards get no animation.
                if (chooseAnimationTemplate(rewardTemplate) == null)
                    return;
                createAnimation(chooseAnimationTemplate(rewardTemplate), reward.Value, singleRewardDelay);
                singleRewardDelay += _effectCreationTimeGap;
            }
        }

        private void createAnimation(UIParticleAnimationTemplate template, double amount,float delay)
        {
            // The amount is narrowed to float for the creator.
            UIParticleAnimationData animationData = _particleAnimationDataCreator.Create(template, (float) amount, UIParticleType.MenuParticle, null);
            _routines.Add(_asyncProcessor.StartCoroutine(createDelayedAnimation(animationData,delay)));
        }
        
        private IEnumerator createDelayedAnimation(UIParticleAnimationData animationData, float delay)
        {
            // Data is pushed only after the delay, so the repository receives each animation at
            // its own time.
            yield return new WaitForSeconds(delay);
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(animationData);
        }

        protected abstract RewardConfig getRewardConfig();

        protected abstract UIParticleAnimationTemplate chooseAnimationTemplate(RewardTemplate rewardTemplate);
    }
}
