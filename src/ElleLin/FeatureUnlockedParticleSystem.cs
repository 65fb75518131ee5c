using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The effect shown where a UI element is unlocked: plays its particle system once and
    /// destroys itself when the particles have run out.
    /// </summary>
    public class FeatureUnlockedParticleSystem : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<FeatureUnlockedParticleSystem>
        {
        }

        [SerializeField] private ParticleSystem _particleSystem;
        [SerializeField] private float _lifeTimeInSeconds = 2f;

        public void StartParticleSystemAndDeleteAfterwards()
        {
            if (_particleSystem != null)
            {
                _particleSystem.Play();
            }
            StartCoroutine(destroyAfterLifetime());
        }

        private IEnumerator destroyAfterLifetime()
        {
            yield return new WaitForSeconds(_lifeTimeInSeconds);
            Destroy(gameObject);
        }
    }
}
