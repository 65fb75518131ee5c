/*
 * Stores when premium time expires as a FullSerializer object. PremiumTimeService reads it under
 * SerializationKey and writes it back after each grant. Changing Expires raises PropertyChanged
 * named ExpiresChanged.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using FullSerializer;

namespace ElleLin
{
    /// <summary>
    /// The player's premium time; while Expires lies ahead of the synced clock, diamond prices of
    /// ad alternatives are waived.
    /// </summary>
    [fsObject("PremiumTime_v1")]
    public class PremiumTime : ITimedBonus, INotifyPropertyChanged
    {
        /// <summary>
        /// The key is the class name, PremiumTime, so renaming the class changes where stored data
        /// is looked up.
        /// </summary>
        public static readonly string SerializationKey = typeof(PremiumTime).Name;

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
                // Setting the same time again raises no event, and a real change is reported under
                // ExpiresChanged, not under the property's name.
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
