namespace ElleLin
{
    /// <summary>
    /// Notification about the video ad production bonus; carries the bonus it offers.
    /// </summary>
    public class VideoAdBonusNotificationData : NotificationData
    {
        public VideoAdBonusNotificationData(NotificationType type, ITimedBonus bonus) : base(type)
        {
            Bonus = bonus;
        }

        public ITimedBonus Bonus { get; private set; }
    }
}
