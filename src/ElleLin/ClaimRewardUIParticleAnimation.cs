/*
 * Plays a one-shot UI particle effect for a claimed reward. It places the base at the screen start
 * position, stores the end position in local space, starts the particle system, and destroys the
 * whole base object after a fixed lifetime.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class ClaimRewardUIParticleAnimation : UIParticleAnimation
    {

        protected Vector2 _localSpaceEndPosition;
        /// <summary>
        /// Seconds from StartAnimation until the base GameObject is destroyed.
        /// </summary>
        [SerializeField] private float _lifeTimeInSeconds = 2.3f;

        protected virtual void OnDestroy()
        {
            // Stops the pending destroy coroutine if this component is destroyed before the
            // lifetime runs out.
            StopAllCoroutines();
        }

        override public void SetupPositioning()
        {
            base.SetupPositioning();
            _base.localPosition = _screenSpaceStartPosition;
            _localSpaceEndPosition = transform.InverseTransformPoint(_animationData.ScreenSpaceEndPosition);
        }

        override public void StartAnimation()
        {
            ParticleSystem.EmissionModule emission = _particleSystem.emission;
            _particleSystem.Play();
            StartCoroutine(destroy());
        }

        override protected void initParticleSystem()
        {
            _uiParticles.material = _animationData.Template.ParticleMaterial;
        }

        private IEnumerator destroy()
        {
            yield return new WaitForSeconds(_lifeTimeInSeconds);
            // Destroys Base's GameObject, so the effect's whole hierarchy goes, not just this
            // component.
            Destroy(Base.gameObject);
        }
    }
}
