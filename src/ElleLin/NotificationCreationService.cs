/*
 * Turns a NotificationData into its notification view by choosing a creator from the data's
 * runtime class. Most kinds go through their own Zenject factory with a ConstructionData that
 * wraps the data. Action-event notifications also get their target product's icon from
 * ProductTemplates. Boss-town notifications are built from the prefab listed in BossTownTemplates
 * for the data's BossTownType, through the generic PrefabFactory. The public Create methods can
 * also be called directly when the data's class is already known.
 */
using UnityEngine;

namespace ElleLin
{
	public class NotificationCreationService 
	{
		private TutorialNotification.Factory _tutorialNotificationFactory;
		private LevelUpNotification.Factory _levelUpNotificationFactory;
		private ActionEventNotification.Factory _actionEventNotificationFactory;
		private VideoAdBonusNotification.Factory _videoAdBonusNotificationFactory;
		private EventfulDaysNotification.Factory _eventfulDaysNotificationFactory;
		private BossTownRewardNotification.Factory _bossTownRewardNotificationFactory;
		private PrefabFactory _prefabFactory;
		private BossTownTemplates _bossTownTemplates;

		private ProductTemplates _productTemplates;

		public NotificationCreationService(
			TutorialNotification.Factory tutorialNotificationFactory, 
			LevelUpNotification.Factory levelUpNotificationFactory, 
			ActionEventNotification.Factory actionEventNotificationFactory, 
			VideoAdBonusNotification.Factory videoAdBonusNotificationFactory,
			EventfulDaysNotification.Factory eventfulDaysNotificationFactory,
			ProductTemplates productTemplates,
			BossTownRewardNotification.Factory bossTownRewardNotificationFactory,
			PrefabFactory prefabFactory,
			BossTownTemplates bossTownTemplates
		)
		{
			_tutorialNotificationFactory = tutorialNotificationFactory;
			_levelUpNotificationFactory = levelUpNotificationFactory;
			_actionEventNotificationFactory = actionEventNotificationFactory;
			_videoAdBonusNotificationFactory = videoAdBonusNotificationFactory;
			_productTemplates = productTemplates;
			_eventfulDaysNotificationFactory = eventfulDaysNotificationFactory;
			_bossTownRewardNotificationFactory = bossTownRewardNotificationFactory;
			_prefabFactory = prefabFactory;
			_bossTownTemplates = bossTownTemplates;
		}

		public Notification CreateNotification(NotificationData data)
		{
			// Matching uses exact runtime types, so a subclass of a listed data class matches no
			// branch.
			if (data.GetType() == typeof(TutorialNotificationData))
			{
				return CreateTutorialNotification((TutorialNotificationData) data);
			}

			if (data.GetType() == typeof(LevelUpNotificationData))
			{
				return CreateLevelUpNotification((LevelUpNotificationData) data);
			}

			if (data.GetType() == typeof(ActionEventNotificationData))
			{
				return CreateActionEventNotification((ActionEventNotificationData) data);
			}

			if (data.GetType() == typeof(VideoAdBonusNotificationData))
			{
				return CreateVideoAdBonusNotification((VideoAdBonusNotificationData) data);
			}

			if (data.GetType() == typeof(EventfulDaysNotificationData))
			{
				return CreateEventfulDaysNotification((EventfulDaysNotificationData) data);
			}

			if (data.GetType() == typeof(BossTownNotificationData))
			{
				return CreateBossTownNotification((BossTownNotificationData) data);
			}

			if (data.GetType() == typeof(BossTownRewardNotificationData))
			{
				return CreateBossRewardTownNotification((BossTownRewardNotificationData) data);
			}

			// Any unlisted class gets null here, for example ShopNotificationData, which has no
			// branch.
			return null;
		}

		private TutorialNotification CreateTutorialNotification(TutorialNotificationData data)
		{
			TutorialNotification.ConstructionData constructionData = new TutorialNotification.ConstructionData (data);

			TutorialNotification notification = _tutorialNotificationFactory.Create (constructionData);
			
			return notification;
		}

		public ActionEventNotification CreateActionEventNotification(ActionEventNotificationData data)
		{
			// The icon comes from the template of the product that the target producer outputs,
			// looked up by key in the templates dictionary.
			ActionEventNotification.ConstructionData constructionData = new ActionEventNotification.ConstructionData (_productTemplates.Templates.dictionary[data.Target.OutputProduct].ProductIcon, data);

			ActionEventNotification notification = _actionEventNotificationFactory.Create (constructionData);
			
			return notification;
		}

		public LevelUpNotification CreateLevelUpNotification(LevelUpNotificationData data)
		{
			LevelUpNotification.ConstructionData constructionData = new LevelUpNotification.ConstructionData (data);

			LevelUpNotification notification = _levelUpNotificationFactory.Create (constructionData);
			
			return notification;
		}

		public VideoAdBonusNotification CreateVideoAdBonusNotification(VideoAdBonusNotificationData data)
		{
			VideoAdBonusNotification.ConstructionData constructionData = new VideoAdBonusNotification.ConstructionData (data);

			VideoAdBonusNotification notification = _videoAdBonusNotificationFactory.Create (constructionData);
			
			return notification;
		}

		public EventfulDaysNotification CreateEventfulDaysNotification(EventfulDaysNotificationData data)
		{
			EventfulDaysNotification.ConstructionData constructionData = new EventfulDaysNotification.ConstructionData (data);

			EventfulDaysNotification notification = _eventfulDaysNotificationFactory.Create (constructionData);

			return notification;
		}

		public BossTownNotification CreateBossTownNotification(BossTownNotificationData data)
		{
			BossTownNotification.ConstructionData constructionData = new BossTownNotification.ConstructionData (data);

			// The prefab depends on the boss town type, so each type can have its own notification
			// layout.
			BossTownNotification bossTownNotificationPrefab =_bossTownTemplates.GetTemplateOf (data.BossTownType).BossTownNotificationPrefab;

			BossTownNotification notification = _prefabFactory.Create<BossTownNotification, BossTownNotification.ConstructionData>
				(bossTownNotificationPrefab, constructionData);

			return notification;
		}

		public BossTownRewardNotification CreateBossRewardTownNotification(BossTownRewardNotificationData data)
		{
			BossTownRewardNotification.ConstructionData constructionData = new BossTownRewardNotification.ConstructionData (data);

			BossTownRewardNotification notification = _bossTownRewardNotificationFactory.Create (constructionData);

			return notification;
		}
	}
}
