/*
 * A shop notification subtype that only passes its NotificationType on to GeneralNotificationData.
 */
namespace ElleLin
{
    public class ShopNotificationData : GeneralNotificationData
    {
        public ShopNotificationData(NotificationType type) : base(type)
        {
        
        }
    }
}
