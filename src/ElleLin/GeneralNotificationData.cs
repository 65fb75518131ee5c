/*
 * Notification carrying only its type, with no town or other data.
 */
namespace ElleLin
{
    using CalraNex;

    public class GeneralNotificationData : NotificationData
    {
        public GeneralNotificationData(NotificationType type) : base(type)
        {

        }
    }
}
