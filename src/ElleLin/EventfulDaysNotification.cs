using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shown while the eventful days bonus runs: it counts down the time left and slides out and
    /// removes itself once the bonus has ended.
    /// </summary>
    public class EventfulDaysNotification : TweenAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, EventfulDaysNotification> { }

        public class ConstructionData
        {
            public ConstructionData(EventfulDaysNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public EventfulDaysNotificationData NotificationData { get; private set; }
        }

        private ConstructionData _constructionData;
        private TimeFormattingService _timeFormattingService;

        [SerializeField]
        private TextMeshProUGUI _timeText;

        [Inject]
        private void Construct(ConstructionData constructionData, TimeFormattingService timeFormattingService)
        {
            _constructionData = constructionData;
            _timeFormattingService = timeFormattingService;
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(updateTimer());
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        /// <summary>
        /// Refreshes the time left every second. The end is checked only after the first wait, so
        /// the destruct slide never comes before the show slide that base.Start schedules.
        /// </summary>
        private IEnumerator updateTimer()
        {
            do
            {
                var timeLeft = _constructionData.NotificationData.Bonus.Expires - TimeSyncService.Instance.Now;
                _timeText.text = _timeFormattingService.FormatTime(timeLeft.TotalSeconds > 0 ? (float) timeLeft.TotalSeconds : 0f, true);
                yield return new WaitForSeconds(1f);
            }
            while (_constructionData.NotificationData.Bonus.Expires > TimeSyncService.Instance.Now);

            doDestructAnimation();
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.EventfulDaysNotification;
        }
    }
}
