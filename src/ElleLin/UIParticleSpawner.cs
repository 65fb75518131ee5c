using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Spawns the particles of its template over the menus, e.g. when an achievement reward is
    /// claimed; the action runs when they arrive.
    /// </summary>
    public class UIParticleSpawner : MonoBehaviour
    {
        [SerializeField] private UIParticleAnimationTemplate _template;

        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;

        [Inject]
        public void Construct(UIParticleAnimationDataCreationService particleAnimationDataCreator, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository)
        {
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
        }

        public void SpawnParticles(float amount, Action onParticlesArrived)
        {
            UIParticleAnimationData data = _particleAnimationDataCreator.Create(_template, amount, UIParticleType.MenuParticle, onParticlesArrived);
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
        }
    }
}
