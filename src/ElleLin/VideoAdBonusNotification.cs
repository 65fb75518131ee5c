/*
 * Notification view made by its Zenject factory from a ConstructionData wrapping the bonus
 * notification data. Construct subscribes createPopup to the inherited activation event and
 * OnDestroy removes it. As a result, every activation while the object lives creates a fresh popup
 * for the bonus and hands it to the popup handler to display.
 */
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Offers the video ad production bonus: a tap opens the popup where the bonus is earned with
    /// an ad or diamonds. It stays for the whole session.
    /// </summary>
    public class VideoAdBonusNotification : TweenAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, VideoAdBonusNotification> { }

        public class ConstructionData
        {
            public ConstructionData(VideoAdBonusNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public VideoAdBonusNotificationData NotificationData { get; private set; }
        }

        private ConstructionData _constructionData;
        private PopupCreationService _popupCreator;
        private PopupHandler _popupHandler;

        [Inject]
        private void Construct(ConstructionData constructionData, PopupCreationService popupCreator, PopupHandler popupHandler)
        {
            _constructionData = constructionData;
            _popupCreator = popupCreator;
            _popupHandler = popupHandler;

            // Subscribed only after the popup services are stored, since createPopup reads both.
            OnNotificationActivated += createPopup;
        }

        private void OnDestroy()
        {
            OnNotificationActivated -= createPopup;
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        private void createPopup()
        {
            _popupHandler.RequestDisplayPopup(_popupCreator.CreateVideoAdBonusPopup(_constructionData.NotificationData.Bonus));
        }

        /// <summary>
        /// Identifies this notification's entry among the ScreenPositionKey positions for the base
        /// class.
        /// </summary>
        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.VideoAdBonusNotification;
        }
    }
}
