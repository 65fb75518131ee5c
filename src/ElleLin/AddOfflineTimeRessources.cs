/*
 * Checks a town's pending offline earnings and either grants them after a delay with particle
 * effects or shows a popup for them. The check runs when the offline time service reports a change
 * for the injected town and whenever a scene loads. Start makes both subscriptions and OnDestroy
 * removes them. Only one popup is tracked at a time, and its reference is dropped when the popup
 * reports that it was destructed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// Add earnings and play effects after x seconds. Show popup if popup settings are given.
    /// </summary>
    public class AddOfflineTimeRessources : MonoBehaviour
    {
        TownData _town;
        OfflineTimeService _offlineTimeService;
        PopupCreationService _popupCreationService;
        PopupHandler _popupHandler;

        [SerializeField]
        private ParticleService[] particles;

        [SerializeField]
        private float _particlesDelay = 2;

        [SerializeField]
        private float _addEarningsDelay = 3;

        PopupViewModel _currentPopup;

        [Inject]
        void Construct(TownData town, OfflineTimeService offlineTimeService, PopupCreationService popupCreationService, PopupHandler popupHandler) {
            _town = town;
            _offlineTimeService = offlineTimeService;
            _popupCreationService = popupCreationService;
            _popupHandler = popupHandler;
        }

        protected virtual void Start() {
            _offlineTimeService.OnOfflineTimeChange += checkOfflineEarnings;
            SceneManager.sceneLoaded += onSceneLoaded;
        }

        protected virtual void OnDestroy() {
            // Stopping coroutines first drops any delayed grant or effect that has not run yet if
            // the object goes away.
            StopAllCoroutines();
            _offlineTimeService.OnOfflineTimeChange -= checkOfflineEarnings;
            SceneManager.sceneLoaded -= onSceneLoaded;
        }

        void onSceneLoaded(Scene scene, LoadSceneMode mode) {
            checkOfflineEarnings();
        }

        void checkOfflineEarnings(TownData town) {
            // The service event fires for any town, so only the injected town is handled here.
            if (_town != town)
                return;

            checkOfflineEarnings();
        }

        void checkOfflineEarnings() {
            // Empty means both money and glory are zero. Clear also resets the stored seconds, and
            // any open popup for these earnings is removed.
            if (_town.OfflineTimeEarnings.IsEmpty) {
                _town.OfflineTimeEarnings.Clear();
                disposeCurrentPopup();

                return;
            }

            if (!_offlineTimeService.ShouldShowPopup(_town.OfflineTimeEarnings)) {
                startAddEarnings();
                startPlayParticle();
            } else {
                // A popup that is still alive from an earlier check is kept instead of creating a
                // second one.
                if (_currentPopup != null && _currentPopup.gameObject != null)
                    return;

                _currentPopup = _popupCreationService.CreateOfflineTimePopup(_town);
                // onPopupDestroy clears the reference, so the next check may create a new popup.
                _currentPopup.OnDestruct += onPopupDestroy;

                _popupHandler.RequestDisplayPopup(_currentPopup);
            }
        }

        void disposeCurrentPopup() {
            if (_currentPopup == null || _currentPopup.gameObject == null)
                return;

            _popupHandler.RemovePopup(_currentPopup);
        }

        void startAddEarnings() {
            StartCoroutine(grantEarnings());
        }

        IEnumerator grantEarnings() {
            // With the default delays, particles play after 2 seconds and earnings are granted
            // after 3 seconds.
            yield return new WaitForSeconds(_addEarningsDelay);

            _offlineTimeService.GrantEarnings(_town);
        }

        void startPlayParticle() {
            StartCoroutine(playParticles());
        }

        IEnumerator playParticles() {
            yield return new WaitForSeconds(_particlesDelay);

            particles.ToList().ForEach(p => p.CreateEffect());
        }

        void onPopupDestroy() {
            _currentPopup = null;
        }
    }
}
