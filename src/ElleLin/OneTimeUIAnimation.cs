using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// A full-screen effect that plays once (retrain, time warp, town reset): it triggers its
    /// animator on start, raises OnFinished after its duration and destroys itself.
    /// </summary>
    public class OneTimeUIAnimation : MonoBehaviour, IIdentifiable
    {
        public class Factory : PlaceholderFactory<string, OneTimeUIAnimation>
        {
        }

        public enum ConstructionOption
        {
            Unset,
            RetrainEfffect,
            TimeWarpEffect
        }

        [SerializeField] private ConstructionOption _constructionID;
        [SerializeField] private Animator _animator;
        [SerializeField] private float _durationInSeconds = 2f;

        private const string _playAnimatorParameter = "Play";

        public event Action OnFinished;

        private void Start()
        {
            if (_animator != null)
            {
                _animator.SetTrigger(_playAnimatorParameter);
            }
            StartCoroutine(finishAfterDuration());
        }

        /// <summary>
        /// Listeners run before the effect is destroyed, at the end of that frame.
        /// </summary>
        private IEnumerator finishAfterDuration()
        {
            yield return new WaitForSeconds(_durationInSeconds);
            if (OnFinished != null)
            {
                OnFinished();
            }
            Destroy(gameObject);
        }

        public string GetIdentifier()
        {
            return _constructionID.ToString();
        }
    }
}
