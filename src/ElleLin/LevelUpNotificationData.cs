/*
 * Town notification that adds no fields; only its runtime type distinguishes it.
 */
namespace ElleLin
{
    using UnityEngine;

    public class LevelUpNotificationData : TownNotificationData
    {
        public LevelUpNotificationData(NotificationType type, TownData townData) : base(type, townData)
        {
        }
    }
}
