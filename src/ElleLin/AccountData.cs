/*
 * Holds the serializable account flag and raises PropertyChanged whenever its value really
 * changes. Listeners tell properties apart by the name strings in ObservableOptions.
 */
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    [fsObject("AccountData_v1")]
    public class AccountData : INotifyPropertyChanged
    {
        [SerializeField]
        public bool AccountViewOpened
        {
            get { return _accountViewOpened; }
            set
            {
                // An unchanged value raises nothing. For example, the constructor's assignment of
                // false finds the field already false and returns early, so no event is sent.
                if (_accountViewOpened == value)
                {
                    return;
                }

            _accountViewOpened = value;
            notifyPropertyChanged(ObservableOptions.AccountViewOpened);
            }
        }

        private bool _accountViewOpened;

        public class ObservableOptions
        {
            /// <summary>
            /// Listeners compare the event's PropertyName against this string, so it must stay
            /// equal to the name that is passed in.
            /// </summary>
            public static readonly string AccountViewOpened = "AccountViewOpened";
        }

        public AccountData()
        {
            AccountViewOpened = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void notifyPropertyChanged(string propertyName)
        {
            // The event is null while it has no subscribers.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
