using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// One kind of UI particle effect: the animation prefab to spawn, the particle look and the
    /// ScreenPositionsRepository keys it flies from and to.
    /// </summary>
    [CreateAssetMenu(fileName = "UIParticleAnimationTemplate", menuName = "UIParticleAnimationTemplate", order = 0)]
    public class UIParticleAnimationTemplate : ScriptableObject
    {
        [SerializeField] private UIParticleAnimation _animationPrefab;
        [SerializeField] private Material _particleMaterial;
        [SerializeField] private float _particleLifetime = 1f;
        [SerializeField] private ScreenPositionKey _startPosition = ScreenPositionKey.Center;
        [SerializeField] private ScreenPositionKey _endPosition = ScreenPositionKey.Center;

        public UIParticleAnimation AnimationPrefab => _animationPrefab;
        public Material ParticleMaterial => _particleMaterial;
        public float ParticleLifetime => _particleLifetime;

        public string StartPositionToString()
        {
            return _startPosition.ToString();
        }

        public string EndPositionToString()
        {
            return _endPosition.ToString();
        }
    }
}
