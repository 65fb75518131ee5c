/*
 * Zenject installer for the notification feature. It binds one factory per notification type, each
 * instantiating the matching prefab from the serialized dependency list with the caller's
 * ConstructionData available for injection. It also binds single instances of the notification and
 * shop-notification services and repositories. The shop content factories are bound the same way,
 * two of them sharing one content type and told apart by an identifier.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class NotificationInstaller : MonoInstaller<NotificationInstaller>
    {
        /// <summary>
        /// Groups the prefab references assigned in the inspector; each field feeds exactly one
        /// factory binding below.
        /// </summary>
        [Serializable] private class Dependencies
        {
            [Header("Notification Prefabs")]
            public LevelUpNotification LevelUpNotificationPrefab;
            public ActionEventNotification ActionEventNotificationPrefab;
            public TutorialNotification TutorialNotificationPrefab;
            public VideoAdBonusNotification VideoAdBonusNotificationPrefab;
            public EventfulDaysNotification EventfulDaysNotificationPrefab;
            public BossTownNotification BossTownNotificationPrefab;
            public BossTownRewardNotification BossTownRewardNotificationPrefab;

            [Header("Shop Notification Content Prefabs")]
            public BuyOutputUpgradeWithDiamondsNotificationContent BuildProducerWithDiamondsNotificationContentPrefab;
            public BuyOutputUpgradeWithDiamondsNotificationContent UpgradeWithDiamondsNotificationContentPrefab;
            public BuyWorkersWithDiamondsNotificationContent BuyWorkersWithDiamondsNotificationContentPrefab;
            public PromoNotificationContent PromoNotificationContentPrefab;
        }

        [SerializeField]
        private Dependencies _dependencies;

        public NotificationInstaller()
        {

        }

        public override void InstallBindings()
        {
            // FromComponentInNewPrefab makes each Create call instantiate a new copy of the prefab
            // and return its component of the bound type, with the ConstructionData argument
            // available for injection into that component.
            Container.BindFactory<ActionEventNotification.ConstructionData, ActionEventNotification, ActionEventNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.ActionEventNotificationPrefab);

            Container.BindFactory<LevelUpNotification.ConstructionData, LevelUpNotification, LevelUpNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.LevelUpNotificationPrefab);

            Container.BindFactory<TutorialNotification.ConstructionData, TutorialNotification, TutorialNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.TutorialNotificationPrefab);

            Container.BindFactory<VideoAdBonusNotification.ConstructionData, VideoAdBonusNotification, VideoAdBonusNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.VideoAdBonusNotificationPrefab);

            Container.BindFactory<EventfulDaysNotification.ConstructionData, EventfulDaysNotification, EventfulDaysNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.EventfulDaysNotificationPrefab);

            Container.BindFactory<BossTownNotification.ConstructionData, BossTownNotification, BossTownNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.BossTownNotificationPrefab);

            Container.BindFactory<BossTownRewardNotification.ConstructionData, BossTownRewardNotification, BossTownRewardNotification.Factory>()
                .FromComponentInNewPrefab(_dependencies.BossTownRewardNotificationPrefab);

            // AsSingle shares one instance of each service or repository across everything
            // resolved from this container.
            Container.Bind<NotificationCreationService>().AsSingle();
            Container.Bind<NotificationDataCreationService>().AsSingle();
            Container.Bind<NotificationsDataRepository>().AsSingle();

            Container.Bind<ShopNotificationService>().AsSingle();
            Container.Bind<ShopNotificationContentRepository>().AsSingle();
            Container.Bind<ShopNotificationContentCreationService>().AsSingle();

            // Both diamond content bindings use the same content and factory types, so the WithId
            // strings are what separate the build-producer prefab from the upgrade prefab when a
            // factory is requested.
            Container.BindFactory<BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData, BuyOutputUpgradeWithDiamondsNotificationContent, BuyOutputUpgradeWithDiamondsNotificationContent.Factory>().WithId("BuildProducerWithDiamondsNotificationContentPrefab")
                .FromComponentInNewPrefab(_dependencies.BuildProducerWithDiamondsNotificationContentPrefab);
            Container.BindFactory<BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData, BuyOutputUpgradeWithDiamondsNotificationContent, BuyOutputUpgradeWithDiamondsNotificationContent.Factory>().WithId("UpgradeWithDiamondsNotificationContentPrefab")
                .FromComponentInNewPrefab(_dependencies.UpgradeWithDiamondsNotificationContentPrefab);
            // The workers and promo content factories need no identifier because their types are
            // unique in this installer.
            Container.BindFactory<BuyWorkersWithDiamondsNotificationContent.ConstructionData, BuyWorkersWithDiamondsNotificationContent, BuyWorkersWithDiamondsNotificationContent.Factory>()
                .FromComponentInNewPrefab(_dependencies.BuyWorkersWithDiamondsNotificationContentPrefab);
            Container.BindFactory<PromoNotificationContent.ConstructionData, PromoNotificationContent, PromoNotificationContent.Factory>()
                .FromComponentInNewPrefab(_dependencies.PromoNotificationContentPrefab);
        }
    }
}
