using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The town level-up effect: plays its animator once on start and destroys itself after its
    /// duration.
    /// </summary>
    public class LevelUpEffectViewModel : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<LevelUpEffectViewModel>
        {
        }

        [SerializeField] private Animator _animator;
        [SerializeField] private float _durationInSeconds = 2f;

        private const string _levelUpAnimatorParameter = "LevelUp";

        private void Start()
        {
            if (_animator != null)
            {
                _animator.SetTrigger(_levelUpAnimatorParameter);
            }
            StartCoroutine(destroyAfterDuration());
        }

        private IEnumerator destroyAfterDuration()
        {
            yield return new WaitForSeconds(_durationInSeconds);
            Destroy(gameObject);
        }
    }
}
