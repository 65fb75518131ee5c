/*
 * Limits how many notifications the container shows: four in landscape and seven in portrait by
 * default.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationNotificationDisplayAmountAdjuster : OrientationStateAdjuster
    {
        [SerializeField]
        private NotificationContainerViewModel _notificationContainer;

        [SerializeField]
        private int _landscapeAmount = 4;
        [SerializeField]
        private int _portraitAmount = 7;

        /// <summary>
        /// Unity calls Reset when the component is added in the editor, which fills in the
        /// container from the same GameObject.
        /// </summary>
        protected virtual void Reset()
        {
            _notificationContainer = GetComponent<NotificationContainerViewModel>();
        }

        protected override void onLandscape()
        {
            _notificationContainer.MaximalDisplayedNotifications = _landscapeAmount;
        }

        protected override void onPortait()
        {
            _notificationContainer.MaximalDisplayedNotifications = _portraitAmount;
        }
    }
}
