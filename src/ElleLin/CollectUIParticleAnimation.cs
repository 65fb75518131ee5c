/*
 * Emits a burst of particles that first play under the particle system's own modules and then fly
 * to a target point. After a set share of the template lifetime, it turns off the velocity, size
 * and colour modules and starts per-particle DOTween tweens. Each tween moves a particle to the
 * end position and shrinks it, with a delay staggered by the particle's index. The tweens write
 * into parallel position and size arrays, and every frame Update copies those arrays back into the
 * particles. When the last particle's move completes, all particles are killed, and once none are
 * alive the animation reports that it has finished.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class CollectUIParticleAnimation : UIParticleAnimation
    {
        /// <summary>
        /// Extra start delay per particle index: with 0.1, particle 3 starts moving 0.3 s after
        /// particle 0.
        /// </summary>
        [SerializeField] private float _delayPerParticle = 0.1f;
        /// <summary>
        /// Fraction of its size that a particle shrinks to while moving, so 0.2 turns a size of 40
        /// into 8.
        /// </summary>
        [SerializeField] private float _finalSizePercantage = 0.2f;
        /// <summary>
        /// Written to main.duration so the system does not end its cycle while the tweens are still
        /// running.
        /// </summary>
        [SerializeField] private float _particleSystemDuration = 200;
        /// <summary>
        /// Share of the template's particle lifetime that passes before the tweens take over.
        /// </summary>
        [SerializeField] private float _collectEffectStartTweenAtPercentage = 0.9f;
        [SerializeField] private float _collectEffectMovementTweenDuration = 1.5f;

        /// <summary>
        /// Buffer for GetParticles and SetParticles. The position and size arrays share its
        /// indices, so index i in every array refers to the same particle.
        /// </summary>
        private ParticleSystem.Particle[] _particles;
        private Vector2[] _particlePositions;
        private float[] _particleSizes;

        /// <summary>
        /// Stays false until the tweens exist, so Update does not overwrite particles with empty
        /// arrays during the free-flight phase.
        /// </summary>
        private bool _animationStarted;
        protected Vector2 _loaclSpaceEndPosition;
        private float _particleLifetime;

        override public void SetupPositioning()
        {
            base.SetupPositioning();
            _base.localPosition = _screenSpaceStartPosition;
            _loaclSpaceEndPosition = transform.InverseTransformPoint(_animationData.ScreenSpaceEndPosition);
        }

        override public void StartAnimation()
        {
            ParticleSystem.EmissionModule emission = _particleSystem.emission;
            _particleSystem.Play();
            StartCoroutine(StartDelayedParticleTweens());

        }

        private void Update()
        {
            doParticleMovement();
        }

        #region Init
        override protected void initParticleSystem()
        {
            _uiParticles.material = _animationData.Template.ParticleMaterial;
            // All buffers are sized to maxParticles so that GetParticles can fill every living
            // particle.
            _particles = new ParticleSystem.Particle[_particleSystem.main.maxParticles];
            _particlePositions = new Vector2[_particles.Length];
            _particleSizes = new float[_particles.Length];
            ParticleSystem.MainModule main = _particleSystem.main;
            ParticleSystem.EmissionModule emissionModule = _particleSystem.emission;
            ParticleSystem.VelocityOverLifetimeModule velocityOverLifetimeModule = _particleSystem.velocityOverLifetime;
            // A single burst at time 0 emits the whole amount at once.
            emissionModule.SetBursts(new ParticleSystem.Burst[] { new ParticleSystem.Burst(0.0f, (short)_animationData.Amount) });
            main.duration = _particleSystemDuration;
            // Covers the free flight plus one move: with a lifetime of 2, 0.9 and 1.5, this gives
            // 2 × 0.9 + 1.5 = 3.3 s.
            _particleLifetime = _animationData.Template.ParticleLifetime * _collectEffectStartTweenAtPercentage + _collectEffectMovementTweenDuration;
            main.startLifetime   = _particleLifetime;
        }

        IEnumerator StartDelayedParticleTweens()
        {
            // Waits out the same free-flight time used in the first term of _particleLifetime,
            // which is 1.8 s in the example above.
            yield return new WaitForSeconds(_animationData.Template.ParticleLifetime * _collectEffectStartTweenAtPercentage);
            ParticleSystem.VelocityOverLifetimeModule velocityOverLifetimeModule = _particleSystem.velocityOverLifetime;
            ParticleSystem.SizeOverLifetimeModule sizeOverLifeTimeModule = _particleSystem.sizeOverLifetime;
            ParticleSystem.ColorOverLifetimeModule colorOverLifetimeModule = _particleSystem.colorOverLifetime;
            // These modules would otherwise keep changing size, position and colour on top of the
            // values that doParticleMovement writes each frame.
            sizeOverLifeTimeModule.enabled = false;
            velocityOverLifetimeModule.enabled = false;
            colorOverLifetimeModule.enabled = false;
            SetupParticleTweens();
            _animationStarted = true;
        }

        private void SetupParticleTweens()
        {
            // Only the particles alive at this moment get tweens, and their count decides which
            // index counts as last.
            int alives = _particleSystem.GetParticles(_particles);
            for (int i = 0; i < alives; i++)
            {
                // A copy made in each iteration, so every lambda captures its own index rather
                // than the loop's shared variable.
                int counter = i;
                _particlePositions[counter] = _particles[counter].position;
                _particleSizes[counter] = _particles[counter].startSize;
                // A linear move to the end point. Its OnComplete hides this particle, and for the
                // highest index it ends the whole effect.
                DOTween.To(() => _particlePositions[counter], value => setParticlePosition(counter, value), _loaclSpaceEndPosition, _collectEffectMovementTweenDuration).SetEase(Ease.Linear).SetDelay(counter * _delayPerParticle).OnComplete(() => OnTweenComplete(counter));
                var endValue = _particleSizes[counter] * _finalSizePercantage;
                // Shrinks the particle over the same duration and with the same delay, so it is at
                // its final size when it arrives.
                DOTween.To(() => _particleSizes[counter], value => setParticleSize(counter, value), endValue, _collectEffectMovementTweenDuration).SetEase(Ease.Linear).SetDelay(counter * _delayPerParticle); //parallel tweening of exisitng tweens;
                // Each particle's life is extended by its move time plus the longest stagger delay so
                // all particles live until the last tween ends.
                _particles[counter].startLifetime += _collectEffectMovementTweenDuration + (alives - 1) * _delayPerParticle;
                // With 10 alive particles and the defaults, both lifetimes grow by 1.5 + 9 × 0.1 =
                // 2.4 s.
                _particles[counter].remainingLifetime += _collectEffectMovementTweenDuration + (alives - 1) * _delayPerParticle;
            }
            // Particles are structs copied into the buffer, so the longer lifetimes only take
            // effect once they are written back here.
            _particleSystem.SetParticles(_particles, alives);
        }

        #endregion
        private void setParticlePosition(int counter, Vector2 value)
        {
            _particlePositions[counter] = value;
            // Arriving at the end point, by Unity's approximate Vector2 equality, runs
            // OnTweenComplete from the setter as well as from the tween's OnComplete.
            if (value == _loaclSpaceEndPosition)
            {
                OnTweenComplete(counter);
            }
        }

        /// <summary>
        /// A particle that has arrived keeps the size 0 that OnTweenComplete gave it.
        /// </summary>
        private void setParticleSize(int counter, float value)
        {
            if (_particlePositions[counter] != _loaclSpaceEndPosition)
            {
                _particleSizes[counter] = value;
            }
        }

        /// <summary>
        /// Hides one particle; the last one to finish ends all particles by zeroing their lifetimes;
        /// skipped if the system is already destroyed.
        /// </summary>
        private void OnTweenComplete(int counter)
        {
            if(_particleSystem == null)
            {
                return;
            }
            // Reads the particles again so that the lifetime reset below works on their current
            // state.
            int numParticlesAlive = _particleSystem.GetParticles(_particles);
            _particleSizes[counter] = 0;
            // With 10 alive particles, only index 9 goes on. Its delay is the largest, so its move
            // ends last.
            if (counter != numParticlesAlive - 1)
            {
                return;
            }
            for (int i = 0; i < numParticlesAlive; i++)
            {
                // Zero lifetimes make the system remove every particle, after which
                // doParticleMovement sees none alive.
                _particles[i].remainingLifetime = 0;
                _particles[i].startLifetime = 0;
            }
            _particleSystem.SetParticles(_particles, numParticlesAlive);
        }

        private void doParticleMovement()
        {
            if (!_animationStarted)
            {
                return;
            }
            int numParticlesAlive = _particleSystem.GetParticles(_particles);
            // Once every particle has died, reports the animation as finished instead of copying
            // values.
            if(numParticlesAlive == 0)
            {
                invokeOnAnimationFinished();
                return;
            }
            for (int i = 0; i < numParticlesAlive; i++)
            {
                // Replaces the system's own position and size with the tweened values, which keeps
                // the particles on their tween paths.
                _particles[i].position = _particlePositions[i];
                _particles[i].startSize = _particleSizes[i];
            }
            _particleSystem.SetParticles(_particles, numParticlesAlive);
        }
    }
}
