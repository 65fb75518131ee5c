/*
 * A persisted timed-bonus record holding an expiry time. Setting Expires to a different value
 * raises PropertyChanged with the ExpiresChanged name, so observers learn when the bonus is
 * extended.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using FullSerializer;

namespace ElleLin
{
    /// <summary>
    /// FullSerializer stores the type under this versioned name.
    /// </summary>
    [fsObject("EventfulDays_v1")]
    public class EventfulDays : ITimedBonus, INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            public static readonly string ExpiresChanged = "ExpiresChanged";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField] private DateTime expires;

        public DateTime Expires
        {
            get { return expires; }
            set
            {
                // Assigning the same time raises no event.
                if (expires == value) return;
                expires = value;
                notifyPropertyChanged(ObservableOptions.ExpiresChanged);
            }
        }

        void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
