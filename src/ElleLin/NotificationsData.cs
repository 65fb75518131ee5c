/*
 * Keeps the list of notifications waiting to be displayed and tells listeners whenever that list
 * changes. Each entry derives from NotificationData, which only fixes a NotificationType at
 * construction. Adds and removes go through methods that ignore requests that would change
 * nothing. They raise PropertyChanged with the DisplayRequestedNotificationsChange option name in
 * place of a property name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CalraNex;

namespace ElleLin
{
    public abstract class NotificationData
    {
        public NotificationData(NotificationType type)
        {
            Type = type;
        }
        
        public NotificationType Type { get; private set; }
    }
    
    public class NotificationsData : INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            public static readonly string DisplayRequestedNotificationsChange = "DisplayRequestedNotificationsChange";
        }
        
        public NotificationsData()
        {
        }
        
        private List<NotificationData> _requestedDisplayNotifications = new List<NotificationData>();
        /// <summary>
        /// Returns the live list, so changes made through it directly raise no PropertyChanged.
        /// </summary>
        public List<NotificationData> RequestedDisplayNotifications
        {
            get { return _requestedDisplayNotifications; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void AddDisplayRequestedNotification(NotificationData notification)
        {
            // Contains keeps an entry from being listed twice and suppresses the event when
            // nothing is added.
            if (_requestedDisplayNotifications.Contains(notification))
            {
                return;
            }

            _requestedDisplayNotifications.Add(notification);
            NotifyPropertyChanged(NotificationsData.ObservableOptions.DisplayRequestedNotificationsChange);
        }
        
        public void RemoveDisplayRequestedNotification(NotificationData notification)
        {
            if (!_requestedDisplayNotifications.Contains(notification))
            {
                return;
            }
            
            _requestedDisplayNotifications.Remove(notification);
            NotifyPropertyChanged(NotificationsData.ObservableOptions.DisplayRequestedNotificationsChange);
        }

        public void RemoveAllNotifications(System.Type type)
        {
            // Iterates a copy because RemoveDisplayRequestedNotification shrinks the real list,
            // which would break a foreach running over it.
            var iterateList = new List<NotificationData>(_requestedDisplayNotifications);
            
            foreach (var notification in iterateList)
            {
                // This is an exact type match, so instances of subclasses of the given type stay
                // in the list.
                if (notification.GetType() == type)
                {
                    RemoveDisplayRequestedNotification(notification);
                }
            }
        } 
        
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
