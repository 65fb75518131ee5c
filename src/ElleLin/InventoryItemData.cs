/*
 * Serializable count record for one item type, raising PropertyChanged with "Amount" whenever
 * Amount changes to a different value.
 */
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// FullSerializer stores the type under this versioned name.
    /// </summary>
    [fsObject("InventoryItemData_v1")]
    public class InventoryItemData: INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            public static readonly string Amount = "Amount";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField]
        public int ItemID { get; private set; }

        [SerializeField]
        public int Amount
        {
            get { return _amount; }
            set
            {
                // Assigning the current value raises nothing, so listening views are not redrawn.
                if (_amount == value)
                    return;

                _amount = value;
                notifyPropertyChanged(ObservableOptions.Amount);
            }
        }

        private int _amount = 0;

        public InventoryItemData(int itemID)
        {
            ItemID = itemID;
        }

        private void notifyPropertyChanged(string propertyName)
        {
            // No subscribers means the event is null and the notification is skipped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
