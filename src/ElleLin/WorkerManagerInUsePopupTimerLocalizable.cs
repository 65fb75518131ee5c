/*
 * Text of the remaining bonus time in the already-in-use popup. It is recomputed on every read and
 * announced every frame from Update, so it counts down live.
 */
using Zenject;
using UnityEngine;

namespace ElleLin
{
    public class WorkerManagerInUsePopupTimerLocalizable : Localizable
    {
        private TimeFormattingService _timeFormattingService;

        // The popup showing the active worker manager
        [SerializeField]
        private WorkerManagerAlreadyInUsePopup _popup;

        [Inject]
        private void Construct(TimeFormattingService timeFormattingService)
        {
            _timeFormattingService = timeFormattingService;
        }

        public override string LocalizedText => formatTime();

        private void Update()
        {
            invokeOnLocalized();
        }

        private string formatTime()
        {
            // Remaining time is clamped at zero: once the expiry has passed, zero is formatted
            // instead of a negative span, and weeks are not used as a unit.
            return _popup.WorkerManagerData.BonusExiresAt > TimeSyncService.Instance.Now ? 
                _timeFormattingService.FormatTime((_popup.WorkerManagerData.BonusExiresAt - TimeSyncService.Instance.Now), ignoreWeeks:true) :
                _timeFormattingService.FormatTime(0f, ignoreWeeks: true);
        }
    }
}
