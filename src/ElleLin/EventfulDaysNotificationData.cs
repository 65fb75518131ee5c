namespace ElleLin
{
    /// <summary>
    /// Notification about a running eventful days bonus; carries the bonus.
    /// </summary>
    public class EventfulDaysNotificationData : NotificationData
    {
        public EventfulDaysNotificationData(NotificationType type, EventfulDays bonus) : base(type)
        {
            Bonus = bonus;
        }

        public EventfulDays Bonus { get; private set; }
    }
}
