/*
 * Stores when the production bonus expires. It has no key of its own, because
 * ProductionBonusService takes it from the kingdom's user data and it is saved with the kingdom.
 * Changing Expires raises PropertyChanged named ExpiresChanged.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using FullSerializer;

namespace ElleLin
{
    /// <summary>
    /// The video ad production bonus; it is active while Expires lies ahead of the synced clock.
    /// </summary>
    [fsObject("ProductionBonus_v1")]
    public class ProductionBonus : ITimedBonus, INotifyPropertyChanged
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
                // An equal time is ignored, so writing the same expiry again sends no event.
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
