/*
 * A notification subtype that adds an integer RegionContentName, set once through the constructor,
 * to the base notification type.
 */
using UnityEngine;

namespace ElleLin
{
    public class RegionNotificationData : NotificationData
    {
        public RegionNotificationData(NotificationType type, int regionContentName) : base(type)
        {
            RegionContentName = regionContentName;
        }
        
        public int RegionContentName { get; private set; }
    }
}
