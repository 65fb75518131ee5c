/*
 * A second version of the per-day use counter that adds two test properties. Its FullSerializer
 * fsObject attribute names ManagerUseData_v1 as the previous version, so saved v1 data is loaded
 * through the constructor that takes a v1 instance. New instances use the parameterless
 * constructor instead. The daily reset of Uses works as in v1.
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
    [FullSerializer.fsObject("ManagerUseData_v2", typeof(ManagerUseData_v1))]
    public class ManagerUseData_v2
    {
        public static readonly string SerializationKey = "ManagerUseDatas";

        public ManagerUseData_v2()
        {
            reset();
            TestPropertyOne = 1.0f;
            TestPropertyTwo = new Vector3(10, 10, 5);
        }

		public ManagerUseData_v2(ManagerUseData_v1 former)
        {
            // LastUsed still holds its default value here, so the setter's date check normally
            // resets first, and the next line then replaces that date with the saved one. Reading
            // former.Uses can itself zero the old count if its date is past.
            Uses = former.Uses;
            LastUsed = former.LastUsed;
            TestPropertyOne = 10.0f;
            TestPropertyTwo = new Vector3(1, 1, 5);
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

        public float TestPropertyOne { get; set; }
		public Vector3 TestPropertyTwo { get; set; }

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
