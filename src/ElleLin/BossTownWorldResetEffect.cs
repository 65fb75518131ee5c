/*
 * Defines the visual effect the region reseter plays when a boss town resets, together with a
 * grass version of it. In the grass version, Awake hides the effect object, and Play shows it and
 * starts each listed particle system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{

    public abstract class BossTownWorldResetEffect : MonoBehaviour
    {
        /// <summary>
        /// BossTownRegionViewReseter calls this just before its own reset delay starts.
        /// </summary>
        public abstract void Play();
    }

    public class GrasBossTownWorldResetEffect : BossTownWorldResetEffect
    {

        [SerializeField]
        private GameObject _effectObject;
        [SerializeField]
        private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();
        [SerializeField]        
        private float _delayForReset = 10f;

        protected virtual void Awake()
        {
            _effectObject.SetActive(false);
        }

        protected virtual void OnDestroy()
        {
            StopAllCoroutines();
        }

        public override void Play()
        {
            StartCoroutine(startEffect());
        }

        private IEnumerator startEffect()
        {
            // The object is activated before the particles play, since particle systems on an
            // inactive object do not render.
            _effectObject.SetActive(true);        
            foreach (var particleSystem in _particleSystems)
            {
                particleSystem.Play();
            }
            yield return new WaitForSeconds(_delayForReset);
        }

     
    }
}
