/*
 * Base for showing a daily bonus card's remaining lifetime; subclasses choose the card by
 * overriding CardData. Start picks between the timer text and the expired text from Expired, then
 * subscribes. ExpiresOn or Expired changes rerun that choice. While the card is not expired,
 * Update formats the time left until ExpiresOn every frame.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ElleLin
{
    public abstract class DailyBonusCardLifeTimer : MonoBehaviour
    {
        
        private TimeFormattingService _timeFormattingService;
        
        [SerializeField]
        private TextMeshProUGUI _timerText;
        [SerializeField]
        private TextMeshProUGUI _expiredText;

        private bool _updateTimer;

        public abstract DailyBonusCardData CardData { get; }

        [Zenject.Inject]
        private void Construct(TimeFormattingService timeFormattingService)
        {
            _timeFormattingService = timeFormattingService;
        }
        
        protected virtual void Start()
        {
            setTimer();
            // Subscribes after the first setTimer. OnDestroy unsubscribes from CardData again, so
            // the override must return the same card both times.
            CardData.PropertyChanged += onDailyBonusCardChange;
        }

        protected virtual void OnDestroy()
        {
            CardData.PropertyChanged -= onDailyBonusCardChange;
        }
        
        protected virtual void Update()
        {
            if (!_updateTimer) return;
            var timeLeft = CardData.ExpiresOn - TimeSyncService.Instance.Now;
            // Negative remaining time is shown as zero, so the timer rests at zero until Expired
            // becomes true.
            _timerText.text = _timeFormattingService.FormatTime(timeLeft.TotalSeconds > 0 ? timeLeft : new TimeSpan(0,0,0), true);
        }

        private void onDailyBonusCardChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.ExpiresOn && 
                args.PropertyName != DailyBonusCardData.ObservableOptions.Expired) return;
            setTimer();
        }

        private void setTimer()
        {
            _timerText.gameObject.SetActive(!CardData.Expired);
            _expiredText.gameObject.SetActive(CardData.Expired);
            // Expired cards stop the per-frame text updates.
            _updateTimer = !CardData.Expired;
        }
        
    }
}
