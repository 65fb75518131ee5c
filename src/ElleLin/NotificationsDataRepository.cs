/*
 * Holds the single notifications data object created with the repository and answers whether any
 * notification requested for display is of a given type.
 */
using System.Linq;

namespace ElleLin
{
	public class NotificationsDataRepository
	{
        private NotificationsData _data;

        public NotificationsDataRepository()
		{
			_data = new NotificationsData();
		}

        public NotificationsData Data
        {
            get
            {
                return _data;
            }
        }

        public bool ContainsNotificationOfType<T>()
        {
            return _data.RequestedDisplayNotifications.FirstOrDefault(n => n is T) != null;
		}
	}
}
