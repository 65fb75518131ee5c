/*
 * A third version of the per-day use counter, in which TestPropertyOne becomes a string. Its
 * fsObject attribute chains it after ManagerUseData_v2, so older saved data is migrated through
 * the constructor that takes a v2 instance. A fresh instance gets "Empty" and (10, 10, 5).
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
    [FullSerializer.fsObject("ManagerUseData_v3", typeof(ManagerUseData_v2))]
    public class ManagerUseData_v3
    {
        public static readonly string SerializationKey = "ManagerUseDatas";

        public ManagerUseData_v3()
        {
            reset();
            TestPropertyOne = "Empty";
            TestPropertyTwo = new Vector3(10, 10, 5);
        }

		public ManagerUseData_v3(ManagerUseData_v2 former)
        {
            Uses = former.Uses;
            LastUsed = former.LastUsed;
            // Worked example, starting from a v2 that was migrated from v1: TestPropertyOne 10
            // becomes 8 and then the string "8". TestPropertyTwo (1, 1, 5) doubles to (2, 2, 10).
            // Both results are logged below.
            TestPropertyOne = (former.TestPropertyOne - 2.0f) + "";
            TestPropertyTwo = former.TestPropertyTwo + former.TestPropertyTwo;
            Debug.Log(TestPropertyOne);
            Debug.Log(TestPropertyTwo);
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

        public string TestPropertyOne { get; set; }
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
