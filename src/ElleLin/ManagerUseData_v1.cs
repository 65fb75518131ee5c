/*
 * Counts uses per day, as reported by TimeSyncService. Every read or write of Uses first compares
 * the date of LastUsed with Today. On a new day the counter drops to zero and LastUsed becomes
 * Today. The constructor runs the same reset, so a fresh instance starts at zero, dated today.
 */
using System;
using UnityEngine;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// The data a manager will save between sessions.
    /// 
    /// <para>
    /// NOTE: This class has to be categorized as serializable!
    /// </para>
    /// </summary>
    [Obsolete]
    public class ManagerUseData_v1
    {
        public static readonly string SerializationKey = "ManagerUseDatas";

        public ManagerUseData_v1()
        {
            reset();
        }

        [SerializeField]
        public DateTime LastUsed { get; set; }

        private int _uses;

        [SerializeField]
        public int Uses
        {
            get
            {
                if (needsReset)
                {
                    reset();
                }

                return _uses;
            }
            set
            {
                if (needsReset)
                {
                    reset();
                }

                _uses = value;
            }
        }

        private void reset()
        {
            _uses = 0;
            LastUsed = TimeSyncService.Instance.Today;
        }

        private bool needsReset
        {
            get { return LastUsed.Date != TimeSyncService.Instance.Today; }
        }
    }
}
