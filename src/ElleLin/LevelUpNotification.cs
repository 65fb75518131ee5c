/*
 * Slide-in notification that stays available while a town's level is above the level at which its
 * last level-up bonus was given. It subscribes during injection, not in Start, to level changes
 * and to the bonus data's LevelOfLastBonus, and re-evaluates on either. Clicking asks the popup
 * handler to display a newly created level-up popup for the town.
 */
using System.ComponentModel;
using Zenject;

namespace ElleLin
{
    public class LevelUpNotification : TweenAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, LevelUpNotification> { }

        public class ConstructionData
        {
            public ConstructionData(LevelUpNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public LevelUpNotificationData NotificationData { get; private set; }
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

            // Subscribing here makes the observers active even before Start; OnDestroy removes the
            // same three subscriptions.
            _constructionData.NotificationData.TownData.addObserver(TownData.ObservableOptions.TownLevel, updateView);
            _constructionData.NotificationData.TownData.LevelUpBonusData.PropertyChanged += onLevelUpBonusDataChange;
            OnNotificationActivated += createPopup;

            // Runs before the base Start and its delayed init, which later shows or hides the
            // notification according to the serialized start flag and can supersede the animation
            // chosen here.
            updateView();
        }

        private void OnDestroy()
        {
            _constructionData.NotificationData.TownData.removeObserver(TownData.ObservableOptions.TownLevel, updateView);
            _constructionData.NotificationData.TownData.LevelUpBonusData.PropertyChanged -= onLevelUpBonusDataChange;
            OnNotificationActivated -= createPopup;
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        private void createPopup()
        {
            _popupHandler.RequestDisplayPopup(_popupCreator.CreateLevelUpPopup(_constructionData.NotificationData.TownData));
        }

        private void onLevelUpBonusDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != TownLevelUpBonusData.ObservableOptions.LevelOfLastBonus)
            {
                return;
            }

            updateView();
        }

        private void updateView()
        {
            // For example, town level 5 with the last bonus at level 4 shows it; once the bonus is
            // recorded at level 5, the same check destroys it.
            if (_constructionData.NotificationData.TownData.Level > _constructionData.NotificationData.TownData.LevelUpBonusData.LevelOfLastBonus)
            {
                startShowAnimation();
            }
            else
            {
                doDestructAnimation();
            }
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.LevelUpNotification;
        }
    }
}
