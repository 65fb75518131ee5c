/*
 * Builds one world particle animation from the serialized template and amount through
 * UIParticleAnimationDataCreationService. It then pushes that animation onto the animations data
 * held by UIParticleAnimationsDataRepository. Construct must have run before CreateEffect.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Creates one particle effect of its template over the town, e.g. for the offline earnings.
    /// </summary>
    public class ParticleService : MonoBehaviour
    {
        [SerializeField] private UIParticleAnimationTemplate _template;
        /// <summary>
        /// The amount is handed to the creator as it stands, and is 10 unless it is set in the
        /// inspector.
        /// </summary>
        [SerializeField] private float _amount = 10f;

        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;

        [Inject]
        public void Construct(UIParticleAnimationDataCreationService particleAnimationDataCreator, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository)
        {
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
        }

        public void CreateEffect()
        {
            UIParticleAnimationData data = _particleAnimationDataCreator.Create(_template, _amount, UIParticleType.WorldParticle);
            // Each call pushes a separate entry, so two calls give two effects.
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }
    }
}
