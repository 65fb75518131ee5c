/*
 * Holds the shop notification content currently in use. It raises PropertyChanged, under the
 * CurrentShopNotificationContentDataChanged option name, whenever a different value is assigned.
 */
using System.ComponentModel;

namespace ElleLin
{
    public class ShopNotificationContentsData : INotifyPropertyChanged
    {
        private ShopNotificationContent.ConstructionData _currentShopNotificationContentData;
        
        public class ObservableOptions
        {
            public static readonly string CurrentShopNotificationContentDataChanged = "CurrentShopNotificationContentDataChanged";
        }
        
        public ShopNotificationContentsData()
        {
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        public ShopNotificationContent.ConstructionData CurrentShopNotificationContentData
        {
            get { return _currentShopNotificationContentData; }
            set
            {
                // Casting to object makes this a reference comparison that bypasses any ==
                // operator on ConstructionData. Assigning the same instance again therefore raises
                // no event.
                if ((object)_currentShopNotificationContentData == (object)value)
                {
                    return;
                }
                _currentShopNotificationContentData = value;
                NotifyPropertyChanged(ShopNotificationContentsData.ObservableOptions.CurrentShopNotificationContentDataChanged);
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
