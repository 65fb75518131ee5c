/*
 * Town notification tagged with a boss town type. The type is fixed at construction and is
 * read-only afterwards.
 */
namespace ElleLin
{
    using CalraNex;
    public class BossTownNotificationData : TownNotificationData
    {

        public BossTownNotificationData(BossTownType bossTownType, NotificationType type, TownData townData) : base(type, townData)
		{
			BossTownType = bossTownType;
		}

		public BossTownType BossTownType { get; private set; }
    }
}
