/*
 * Slide-in notification that, when clicked, runs the base activation (event, broadcast and
 * activated flag) and then asks the tutorial service to display the key tutorial. Its data comes
 * from the ConstructionData that its Zenject factory passes in.
 */
using Zenject;

namespace ElleLin
{
    public class TutorialNotification : TweenAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, TutorialNotification> { }
        
        public class ConstructionData
        {
            public ConstructionData(TutorialNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public TutorialNotificationData NotificationData { get; private set; }
        }

        private ConstructionData _constructionData;
        private TutorialService _tutorialService;

        [Inject]
        private void Construct(ConstructionData constructionData,
            TutorialService tutorialService)
        {
            _tutorialService = tutorialService;
            _constructionData = constructionData;
        }

        protected override void triggerNotificationAction()
        {
            // The base call comes first, so activation subscribers and the broadcast run before
            // the tutorial request.
            base.triggerNotificationAction();
            _tutorialService.RequestKeyTutorialDisplay();
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.TutorialNotification;
        }
    }
}
