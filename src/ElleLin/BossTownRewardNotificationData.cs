/*
 * Adds no members to the boss town notification. Only its runtime type distinguishes it from the
 * base class.
 */
namespace ElleLin
{
    using CalraNex;
    public class BossTownRewardNotificationData : BossTownNotificationData
    {
        public BossTownRewardNotificationData(BossTownType bossTownType, NotificationType type, TownData townData) : base(bossTownType, type, townData)
        {

        }
    }
}
