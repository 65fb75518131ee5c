/*
 * Adds a region check to the base validity rules for notifications shown in a region view. Region
 * notifications pass only when their RegionContentName equals this region's ID; all other data
 * passes.
 */
using UnityEngine;

namespace ElleLin
{
	public class RegionViewNotificationContainerViewModel : NotificationContainerViewModel 
	{
		private RegionData _regionData;

		public RegionViewNotificationContainerViewModel(RegionData regionData)
		{
			_regionData = regionData;
		}

		protected override bool isNotificationDataValid (NotificationData data)
		{
			if (!base.isNotificationDataValid (data))
				return false;

			if (!isCorrectRegion (data))
				return false;

			return true;
		}

		private bool isCorrectRegion(NotificationData data)
		{
			// Data that is not a region notification passes. The type check includes
			// RegionNotificationData itself.
			if (!(data is RegionNotificationData))
				return true;

			RegionNotificationData regionData = (RegionNotificationData) data;

			// The comparison uses string equality between the content name and the region ID.
			if (regionData.RegionContentName != _regionData.RegionID)
				return false;

			return true;
		}
	}
}
