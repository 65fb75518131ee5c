/*
 * Shows a countdown fill for one entry's upcoming daily bonus reward. The progress object is
 * active only when this entry is the next reward to claim (the claimed count equals its index) and
 * the bonus is not yet claimable. It is rechecked whenever either of those two card properties
 * changes. While active, Update sets the fill from the time left until NextRewardOn over a 24-hour
 * day.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class CurrentDailyBonusRewardProgress : MonoBehaviour
    {
        
        [SerializeField]
        private DailyBonusRewardEntry _entry;
        [SerializeField]
        private GameObject _progressObject;
        [SerializeField]
        private Image _progressImage;

        protected virtual void Start()
        {
            checkActive();
            _entry.DailyBonusCardData.PropertyChanged += onDailyBonusCardDataChange;
        }

        protected virtual void OnDestroy()
        {
            _entry.DailyBonusCardData.PropertyChanged -= onDailyBonusCardDataChange;
        }

        protected virtual void Update()
        {
            if (!_progressObject.activeInHierarchy) return;
            updateProgress();
        }

        private void onDailyBonusCardDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != DailyBonusCardData.ObservableOptions.RewardsClaimedAmount && 
                args.PropertyName != DailyBonusCardData.ObservableOptions.DailyBonusClaimable) return;
            checkActive();
        }

        private void checkActive()
        {
            _progressObject.SetActive(_entry.DailyBonusCardData.RewardsClaimedAmount == _entry.Index && 
                                       !_entry.DailyBonusCardData.DailyBonusClaimable);
        }

        private void updateProgress()
        {
            var timeLeft = _entry.DailyBonusCardData.NextRewardOn - TimeSyncService.Instance.Now;
            // Fill is the remaining seconds divided by 86400, clamped to 0..1: 6 hours left gives
            // 0.25, and a time already past gives 0.
            var progress = Mathf.Clamp01((float) timeLeft.TotalSeconds / (24 * 3600));
            _progressImage.fillAmount = progress;
        }
        
        
    }
}
