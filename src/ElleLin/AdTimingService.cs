/*
 * Decides whether a rewarded video ad is on cooldown using persisted VideoAdData and two config
 * switches: a daily pool of ads and a minimum gap in seconds between ads, each checked only when
 * enabled. AdWatched counts an ad and stamps its time. The countdown reports the longer of the
 * active waits.
 */
namespace ElleLin
{
    public class AdTimingService
    {
        [Zenject.Inject]
        void Contstruct(TimeFormattingService timeFormattingService, KingdomDataRepository kingdomDataRepository, Teldator.Config.ConfigService configService)
        {
            _timeFormattingService = timeFormattingService;
            _data = kingdomDataRepository.Data.UserData.VideoAdData;
            _configService = configService;

            // With AdsResetPoolOnStart set, the watched count is cleared on every construction.
            if (_configService.AdsResetPoolOnStart)
                resetPool();
        }

        public void AdWatched()
        {
            _data.AdsWatchedFromPool += 1;
            _data.LastAdWatchedDateTime = TimeSyncService.Instance.Now;
        }

        public bool CheckAdOnCooldown()
        {
            bool value = false;

            if (_configService.AdsUsePoolSize)
                value = value || isAdPoolEmpty();

            if (_configService.AdsUseSecondsBetweenAds)
                value = value || isTimeBetweenAds();

            return value;
        }

        bool isAdPoolEmpty()
        {
            var current = TimeSyncService.Instance.Now;

            // Resets the pool when the last reset's year, month or day is lower than today's; e.g.
            // a last reset on the 5th, with now the 6th of the same month, resets. Checking the
            // pool can therefore modify saved data.
            if (_data.LastPoolReset.Year < current.Year || _data.LastPoolReset.Month < current.Month || _data.LastPoolReset.Day < current.Day)
                resetPool();

            return _data.AdsWatchedFromPool >= _configService.AdsPoolSize;
        }

        bool isTimeBetweenAds()
        {
            return (TimeSyncService.Instance.Now - _data.LastAdWatchedDateTime).TotalSeconds < _configService.AdsSecondsBetweenAds;
        }

        void resetPool()
        {
            _data.LastPoolReset = TimeSyncService.Instance.Now;
            _data.AdsWatchedFromPool = 0;
        }

        public float GetCountDownTime()
        {
            float coolDownRemaining = 0;

            if (_configService.AdsUseSecondsBetweenAds && isTimeBetweenAds())
            {
                var coolDown = _configService.AdsSecondsBetweenAds - (TimeSyncService.Instance.Now - _data.LastAdWatchedDateTime).TotalSeconds;
                // Keeps the larger wait; e.g. a 300 second gap with the last ad 120 seconds ago
                // leaves 180.
                coolDownRemaining = coolDown > coolDownRemaining ? (float)coolDown : coolDownRemaining;
            }

            if (_configService.AdsUsePoolSize && isAdPoolEmpty())
            {
                // Seconds until the next midnight, when the pool resets; e.g. at 23:00 this is
                // 3600.
                var poolReset = (TimeSyncService.Instance.Today.AddDays(1) - TimeSyncService.Instance.Now).TotalSeconds;
                coolDownRemaining = poolReset > coolDownRemaining ? (float)poolReset : coolDownRemaining;
            }

            return coolDownRemaining < 0 ? 0 : coolDownRemaining;
        }

        public string GetCountDownText()
        {
            return _timeFormattingService.FormatTime(GetCountDownTime(), false);
        }

        VideoAdData _data;
        TimeFormattingService _timeFormattingService;
        Teldator.Config.ConfigService _configService;
    }
}
