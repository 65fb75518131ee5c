/*
 * Slide-in notification that stays visible while a boss town has rewards waiting to be claimed. In
 * Start it fetches that town's data from the repository, listens for its property changes, and
 * shows or destroys itself based on the RewardsToClaim count. Clicking it opens the serialized
 * rewards popup prefab for the same town type. Both handlers are detached in OnDestroy.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownRewardNotification : TweenAnimatedNotification
    {
        public class Factory : PlaceholderFactory<ConstructionData, BossTownRewardNotification> { }

        public class ConstructionData
        {
            public ConstructionData(BossTownRewardNotificationData notificationData)
            {
                NotificationData = notificationData;
            }

            public BossTownRewardNotificationData NotificationData { get; private set; }
        }

        private ConstructionData _constructionData;
        private PrefabFactory _prefabFactory;
        private BossTownDataRepository _bossTownDataRepository;

        private BossTownData _bossTownData;

        [SerializeField]
        private BossTownRewardsPopup _bossTownRewardsPopupPrefab;

        [Inject]
        private void Construct(ConstructionData data, PrefabFactory prefabFactory, BossTownDataRepository bossTownDataRepository)
        {
            _constructionData = data;
            _prefabFactory = prefabFactory;
            _bossTownDataRepository = bossTownDataRepository;
        }

        protected override void Start()
        {
            base.Start();

            // The town data is cached so that the same instance can be unsubscribed in OnDestroy.
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_constructionData.NotificationData.BossTownType);
            _bossTownData.PropertyChanged += onBossTownDataChange;

            OnNotificationActivated += createBossTownRewardsPopup;

            // Evaluated once at start, so a town that already has rewards shows immediately.
            updateView();
        }

        protected void OnDestroy()
        {
            OnNotificationActivated -= createBossTownRewardsPopup;
            _bossTownData.PropertyChanged -= onBossTownDataChange;
        }

        public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.BossTownRewardNotification;
        }

        private void createBossTownRewardsPopup()
        {
            _prefabFactory.Create<BossTownRewardsPopup, BossTownType>(_bossTownRewardsPopupPrefab, _constructionData.NotificationData.BossTownType);
        }

        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Changes to any other property are ignored, so only a new reward count re-evaluates
            // the view.
            if (args.PropertyName != BossTownData.ObservableOptions.RewardsToClaim)
            {
                return;
            }

            updateView();
        }

        private void updateView()
        {
            // A count of 1 or more shows the notification and restarts its display timer; 0 or
            // less plays the destruct slide, which ends by deconstructing it.
            if (_bossTownData.RewardsToClaim > 0)
            {
                startShowAnimation();
            }
            else
            {
                doDestructAnimation();
            }
        }
    }
}
