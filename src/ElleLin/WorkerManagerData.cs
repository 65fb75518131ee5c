/*
 * Per-town worker manager state that raises PropertyChanged with the property name when a value
 * actually changes; setters return early on equal values, so no event fires. Only Recruited and
 * the bonus expiry are saved. The bonus factor, active flag and parent town link are left out of
 * serialization, and CheckBonus derives the factor and flag. Setting a new expiry starts a chain:
 * WorkerManagerBonusChecker rechecks the town, and the service updates the factor and active flag,
 * which in turn drive view objects.
 */
using FullSerializer;
using System;
using System.ComponentModel;

namespace ElleLin
{
    /// <summary>
    /// Every town has one manager for the worker producers.
    /// This manager gets hired once in the kingdom.
    /// After that, the player can activate a boost to worker producers for several hours.
    /// </summary>
    [fsObject("WorkerManagerData_v1")]
    public class WorkerManagerData : INotifyPropertyChanged
    {
        /// <summary>
        /// Save key under which the repository stores the dictionary of these objects.
        /// </summary>
        public static readonly string SerializationKey = "WorkerManagerDatas";

        private bool _recruited;
        private DateTime _bousExiresAt;
        private bool _bonusActive;
        private float _bonusFactor = 1f;

        // Constructors
        public WorkerManagerData()
        {
            // With no listeners attached yet, setting through the properties runs no handler. The
            // expiry starts at the current synced time, so CheckBonus treats the bonus as not
            // running.
            Recruited = false;
            BonusExiresAt = TimeSyncService.Instance.Now;
            BonusFactor = 1f;
            BonusActive = false;
            ParentData = null;
        }

        public WorkerManagerData(bool recruted)
        {
            Recruited = recruted;
            BonusExiresAt = TimeSyncService.Instance.Now;
            BonusFactor = 1f;
            BonusActive = false;
            ParentData = null;
        }

        /// <summary>
        /// Not serialized; the bonus checker follows it from this data to the town when the expiry
        /// changes.
        /// </summary>
        [fsIgnore]
        public TownData ParentData { get; set; }

        #region Serialized Fields
        /// <summary>
        /// This flag is used to determine if the manager is recruited.
        /// </summary>
        [UnityEngine.SerializeField]
        public bool Recruited
        {
            get
            {
                return _recruited;
            }
            set
            {
                if (_recruited == value)
                {
                    return;
                }

                _recruited = value;
                NotifyPropertyChanged("Recruited");
            }
        }

        /// <summary>
        /// Determines how long the bonus to all worker producers is active.
        /// </summary>
        [UnityEngine.SerializeField]
        public DateTime BonusExiresAt
        {
            get
            {
                return _bousExiresAt;
            }
            set
            {
                if(_bousExiresAt == value)
                {
                    return;
                }

                _bousExiresAt = value;
                NotifyPropertyChanged("BonusExiresAt");
            }
        }
        #endregion

        #region Not Serialized Fields
        [fsIgnore]
        public float BonusFactor
        {
            get
            {
                return _bonusFactor;
            }
            set
            {
                if(_bonusFactor == value)
                {
                    return;
                }

                _bonusFactor = value;
                NotifyPropertyChanged("BonusFactor");
            }
        }

        [fsIgnore]
        public bool BonusActive
        {
            get
            {
                return _bonusActive;
            }
            set
            {
                if (_bonusActive == value)
                {
                    return;
                }

                _bonusActive = value;
                NotifyPropertyChanged("BonusActive");
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The event is raised synchronously, so listeners run before the setter returns.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
