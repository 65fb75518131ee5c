/*
 * An abstract notification subtype that ties a notification to a TownData fixed at construction.
 */
using UnityEngine;

namespace ElleLin
{
    public abstract class TownNotificationData : NotificationData
    {
        public TownNotificationData(NotificationType type, TownData townData) : base(type)
        {
            TownData = townData;
        }
        
        public TownData TownData { get; private set; }
    }
}
