/*
 * Builds notification data objects and tags each one with its NotificationType value, which the
 * notification containers use for filtering and ordering. Town-related data also carries the
 * TownData it refers to. The video-ad and eventful-days data are built from the injected user
 * data, so those two methods need Construct to have run first.
 */
using UnityEngine;

namespace ElleLin
{
	public class NotificationDataCreationService
	{
		private UserData _userData;

		[Zenject.Inject]
		private void Construct(KingdomDataRepository kingdomDataRepository)
		{
			// Keeps the UserData object itself, so later calls read whatever it holds at that
			// time.
			_userData = kingdomDataRepository.Data.UserData;
		}

		public ActionEventNotificationData CreateActionEventNotificationData(TownData data, ProducerTemplate targetTempalte)
		{
			ActionEventNotificationData notificationData = new ActionEventNotificationData (targetTempalte, NotificationType.ActionEvent, data);

			return notificationData;
		}
		public ShopNotificationData CreateShopNotificationData()
		{
			ShopNotificationData notificationData = new ShopNotificationData(NotificationType.Shop);

			return notificationData;
		}

		public TutorialNotificationData CreateTutorialNotificationData()
		{
			TutorialNotificationData notificationData = new TutorialNotificationData(NotificationType.Tutorial);

			return notificationData;
		}

		public LevelUpNotificationData CreateLevelUpNotificationData(TownData data)
		{
			LevelUpNotificationData notificationData = new LevelUpNotificationData(NotificationType.LevelUp, data);

			return notificationData;
		}

		public VideoAdBonusNotificationData CreateVideoAdProductionBonusNotificationData()
		{
			// Passes the current production bonus object into the data.
			VideoAdBonusNotificationData notificationData = new VideoAdBonusNotificationData(NotificationType.VideoAdBonus, _userData.ProductionBonus);

			return notificationData;
		}

		public EventfulDaysNotificationData CreateEventfulDaysNotificationData()
		{
			EventfulDaysNotificationData notificationData = new EventfulDaysNotificationData(NotificationType.EventfulDays, _userData.EventfulDays);
			
			return notificationData;
		}

		public BossTownNotificationData CreateBossTownNotificationData(BossTownType type, TownData town)
		{
			BossTownNotificationData notificationData = new BossTownNotificationData(type, NotificationType.BossTown, town);

			return notificationData;
		}

		public BossTownRewardNotificationData CreateBossTownRewardNotificationData(BossTownType type, TownData town)
		{
			BossTownRewardNotificationData notificationData = new BossTownRewardNotificationData(type, NotificationType.BossTownReward, town);
			
			return notificationData;
		}
	}
}
