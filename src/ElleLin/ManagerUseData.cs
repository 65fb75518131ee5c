/*
 * Counts uses per day: whenever Uses is read or written on a later day than the last reset, the
 * count drops to 0 and the stored day moves to today.
 */
using FullSerializer;
using System;
using UnityEngine;

namespace ElleLin
{
    [fsObject("ManagerUseData_v1")]
    public class ManagerUseData
    {
        public static readonly string SerializationKey = "ManagerUseDatas";

        [SerializeField]
        DateTime _lastUsed;
        [SerializeField]
        int _uses;

        public ManagerUseData()
        {
            reset();
        }

        void reset()
        {
            _uses = 0;
            _lastUsed = TimeSyncService.Instance.Today;
        }

        bool needsReset
        {
            get
            {
                // Compares only the date part, so a value last reset yesterday gives true and
                // resets on the next access.
                return _lastUsed.Date != TimeSyncService.Instance.Today;
            }
        }

        public int Uses
        {
            get
            {
                if (needsReset)
                    reset();
                return _uses;
            }
            set
            {
                if (needsReset)
                    reset();
                _uses = value;
            }
        }
    }
}
