/*
 * Triggers throttled silent saves. Once remote data is loaded, a timer runs with a head start, and
 * timer expiry, claimed rewards and selected tutorial steps each request a save. A request is
 * carried out only when at least MinTimeBetweenSaves has passed since the timer was last reset,
 * and the timer then resets to zero. Initialize sets up these subscriptions and Dispose removes
 * them.
 */
using ElleLin.Backend;
using CalraNex;
using System;
using Zenject;

namespace ElleLin
{
    public class SilentSaveHandler : IInitializable, IDisposable
    {
        private readonly RemoteSaveLoadService _remoteSaveLoadService;
        private readonly DataSaveHandler _dataSaveHandler;
        private readonly SilentSaveTimer _silentSaveTimer;
        private readonly RewardService _rewardService;
        private readonly MessagingService _messagingService;
        private readonly Teldator.Config.ConfigService _configService;

        public SilentSaveHandler(RemoteSaveLoadService remoteSaveLoadService, DataSaveHandler dataSaveHandler, SilentSaveTimer silentSaveTimer, RewardService rewardService, MessagingService messagingService, Teldator.Config.ConfigService configService)
        {
            _remoteSaveLoadService = remoteSaveLoadService;
            _dataSaveHandler = dataSaveHandler;
            _silentSaveTimer = silentSaveTimer;
            _rewardService = rewardService;
            _messagingService = messagingService;
            _configService = configService;
        }

        public void Initialize()
        {
            _silentSaveTimer.MaxTime = _configService.MaxTimeBetweenSaves;

            // Until the remote data has loaded, starting the timer is deferred to the first load
            // success, and that handler then unsubscribes itself.
            if (!_remoteSaveLoadService.IsLoaded)
            {
                _remoteSaveLoadService.OnLoadingSucceeded += RemoteSaveLoadService_OnLoadingSucceeded;
            }
            else
            {
                StartTimer();
            }

            _remoteSaveLoadService.OnSavingSucceeded += RemoteSaveLoadService_OnSavingSucceeded;
            _silentSaveTimer.OnTimerFinished += SilentSaveTimer_TimerFinished;
            _rewardService.OnRewardClaimed += RewardService_OnRewardClaimed;

            _messagingService.AddListener<TutorialData>(TutorialEvents.TutorialStepFinished.ToString(), OnTutorialFinished);
        }

        public void Dispose()
        {
            _remoteSaveLoadService.OnLoadingSucceeded -= RemoteSaveLoadService_OnLoadingSucceeded;
            _remoteSaveLoadService.OnSavingSucceeded -= RemoteSaveLoadService_OnSavingSucceeded;
            _silentSaveTimer.OnTimerFinished -= SilentSaveTimer_TimerFinished;
            _rewardService.OnRewardClaimed -= RewardService_OnRewardClaimed;
            _messagingService.RemoveListener<TutorialData>(TutorialEvents.TutorialStepFinished.ToString(), OnTutorialFinished);
        }

        private void StartTimer()
        {
            // Starting at MinTimeBetweenSaves allows a save at once. With a minimum of 30 and a
            // maximum of 120, the timer fires after 90 seconds.
            _silentSaveTimer.Restart(_configService.MinTimeBetweenSaves);
        }

        private void RestartTimer()
        {
            _silentSaveTimer.Restart();
        }

        private void PerformSilentSave(bool delay)
        {
            // Requests that arrive sooner than the minimum since the last reset are dropped, not
            // queued.
            if (_silentSaveTimer.CurrentTime >= _configService.MinTimeBetweenSaves)
            {
                // Stops here if the save handler or its game object is gone, and the timer is left
                // as it is.
                if (_dataSaveHandler == null || _dataSaveHandler.gameObject == null)
                {
                    UnityEngine.Debug.LogError("The data save handler has been destroyed | SilentSaveHandler");
                    return;
                }

                UnityEngine.Debug.LogError("Silent Save");
                // Timer-driven saves pass false for delay, while reward and tutorial triggers pass
                // true; the save handler decides what delay does.
                _dataSaveHandler.SilentSave(delay);
                RestartTimer();
            }
        }

        private void RemoteSaveLoadService_OnLoadingSucceeded(object sender, EventArgs e)
        {
            _remoteSaveLoadService.OnLoadingSucceeded -= RemoteSaveLoadService_OnLoadingSucceeded;
            StartTimer();
        }

        /// <summary>
        /// Any successful remote save, not only a silent one, resets the timer to zero, which
        /// pushes the next silent save out by the full window.
        /// </summary>
        private void RemoteSaveLoadService_OnSavingSucceeded(object sender, EventArgs e)
        {
            RestartTimer();
        }

        private void SilentSaveTimer_TimerFinished(object sender, EventArgs e)
        {
            PerformSilentSave(false);
        }

        private void RewardService_OnRewardClaimed(object sender, EventArgs e)
        {
            PerformSilentSave(true);
        }

        /// <summary>
        /// Only tutorial steps whose template ID is listed in the config trigger a save, and a null
        /// or empty ID is ignored.
        /// </summary>
        private void OnTutorialFinished(TutorialData tutorialData)
        {
            if (string.IsNullOrEmpty(tutorialData.TemplateID))
                return;

            if (_configService.TutorialIdsAfterWhichToSave.Contains(tutorialData.TemplateID))
            {
                PerformSilentSave(true);
            }
        }
    }
}
