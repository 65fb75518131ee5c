using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Base of the UI particle effects. UIParticleAnimationCreationService sets the data, then
    /// calls SetupPositioning and StartAnimation. When the particles arrive, the data's finish
    /// action runs once and the effect is destroyed.
    /// </summary>
    public abstract class UIParticleAnimation : MonoBehaviour
    {
        [SerializeField] protected Transform _base;
        [SerializeField] protected ParticleSystem _particleSystem;
        [SerializeField] protected UiParticles.UiParticles _uiParticles;

        protected UIParticleAnimationData _animationData;
        protected Vector2 _screenSpaceStartPosition;
        private bool _finished;

        public event Action OnAnimationFinished;

        /// <summary>
        /// The moved and destroyed root of the effect; this object when none is set.
        /// </summary>
        public Transform Base
        {
            get { return _base != null ? _base : transform; }
        }

        public void SetAnimationData(UIParticleAnimationData data)
        {
            _animationData = data;
            if (_base == null)
            {
                _base = transform;
            }
            initParticleSystem();
        }

        /// <summary>
        /// Brings the screen start position into the space of the base's parent, so subclasses can
        /// assign it as the base's local position.
        /// </summary>
        public virtual void SetupPositioning()
        {
            Transform parent = Base.parent;
            _screenSpaceStartPosition = parent != null
                ? (Vector2)parent.InverseTransformPoint(_animationData.ScreenSpaceStartPosition)
                : _animationData.ScreenSpaceStartPosition;
        }

        public abstract void StartAnimation();

        protected abstract void initParticleSystem();

        protected void invokeOnAnimationFinished()
        {
            if (_finished)
            {
                return;
            }
            _finished = true;

            if (_animationData != null && _animationData.OnAnimationFinished != null)
            {
                _animationData.OnAnimationFinished();
            }
            if (OnAnimationFinished != null)
            {
                OnAnimationFinished();
            }
            Destroy(Base.gameObject);
        }
    }
}
