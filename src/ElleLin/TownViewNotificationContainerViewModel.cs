/*
 * Adds town checks to the base validity rules for notifications shown in a town view. Town
 * notifications must belong to this town's location. BossTown-typed data must also match the boss
 * town type that TownTemplateRepository lists for this location. All other data passes both
 * checks.
 */
using UnityEngine;
using Zenject;
using System;

namespace ElleLin
{
	public class TownViewNotificationContainerViewModel : NotificationContainerViewModel 
	{
		private TownData _townData;
		private TownTemplateRepository _townTemplateRepository;

		[Inject]
		public void Construct(TownData townData, TownTemplateRepository townTemplateRepository)
		{
			_townData = townData;
			_townTemplateRepository = townTemplateRepository;
		}

		protected override bool isNotificationDataValid (NotificationData data)
		{
			if (!base.isNotificationDataValid (data))
				return false;

			if (!isCorrectTown (data))
				return false;

			if (!isTargetBossTown (data))
				return false;

			return true;
		}

		private bool isCorrectTown(NotificationData data)
		{
			// IsSubclassOf excludes TownNotificationData itself, so an instance of exactly that
			// class skips the location check.
			if (!data.GetType().IsSubclassOf(typeof(TownNotificationData)))
				return true;

			TownNotificationData townData = (TownNotificationData) data;

			if (townData.TownData.LocationID != _townData.LocationID)
				return false;

			return true;
		}

		private bool isTargetBossTown(NotificationData data)
		{
			// The check keys on the Type field, not the class, so BossTownReward data passes here.
			if (data.Type != NotificationType.BossTown)
				return true;

			if (!(data is BossTownNotificationData))
				throw new Exception("A NotificationData of Type 'BossTown' should alsways be of class BossTownNotificationData");

			BossTownNotificationData bossTownNotificationData = (BossTownNotificationData) data;
			TownTemplate townTemplate = _townTemplateRepository.GetTemplateOfLocation(_townData.LocationID);

			// The data passes only if its boss type equals the one in this location's template.
			return bossTownNotificationData.BossTownType == townTemplate.BossTownType;
		}
	}
}
