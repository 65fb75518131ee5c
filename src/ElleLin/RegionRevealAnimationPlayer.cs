/*
 * Plays the region reveal animators once the boss town has unlocked its next setting. Start
 * resolves the data, subscribes to PropertyChanged and checks at once. _animationPlayed limits
 * playback to once per component instance. The stored RegionUnlockAnimationPlayed flag decides the
 * style: the first time, the animators wait _delay seconds and play fully; when a later instance
 * sees the flag already set, it tells the animators to jump to the revealed state through the
 * Immediate parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{

    public class RegionRevealAnimationPlayer : MonoBehaviour
    {

        [SerializeField]
        private List<Animator> _animators = new List<Animator>();

        [SerializeField]
        private BossTownType _bossTownType;

        [SerializeField]
        private float _delay = 1f;

        private BossTownDataRepository _bossTownDataRepository;

        private BossTownData _bossTownData;

        private bool _animationPlayed;

        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository)
        {
            _bossTownDataRepository = bossTownDataRepository;
        }

        protected virtual void Start()
        {
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_bossTownType);
            _bossTownData.PropertyChanged += onBossDataChange;
            checkPlayAnimations();
        }

        protected virtual void OnDestroy()
        {
            _bossTownData.PropertyChanged -= onBossDataChange;
        }

        private void onBossDataChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The coroutine sets RegionUnlockAnimationPlayed itself, and the change that may raise
            // is stopped by _animationPlayed.
            if (args.PropertyName != BossTownData.ObservableOptions.RegionUnlockAnimationPlayed && args.PropertyName != BossTownData.ObservableOptions.NextSettingUnlocked)
            {
                return;
            }
            checkPlayAnimations();
        }

        private void checkPlayAnimations()
        {
            if (!_bossTownData.NextSettingUnlocked)
            {
                return;
            }

            // This guard, set before the coroutine starts, keeps repeated events from starting
            // playback more than once.
            if (_animationPlayed)
            {
                return;
            }
            _animationPlayed = true;

            bool immediate = false;
            // The flag is already set only if an earlier playback ran, so this instance skips the
            // delay and the full animation.
            if (_bossTownData.RegionUnlockAnimationPlayed)
            {
                immediate = true;
            }

            StartCoroutine(playAnimations(immediate));
        }

        private IEnumerator playAnimations(bool immediate)
        {
            // The flag is set before any waiting, so a component destroyed during the delay still
            // counts as played next time.
            _bossTownData.RegionUnlockAnimationPlayed = true;

            if (immediate)
            {
                // Even the immediate path waits one frame before setting the animator parameters.
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(_delay);
            }

            foreach (var animator in _animators)
            {
                // Each animator's controller needs bool parameters named "Immediate" and "Reveal"
                // for these calls to take effect.
                animator.SetBool("Immediate", immediate);
                animator.SetBool("Reveal", true);
            }            
        }
    }
}
