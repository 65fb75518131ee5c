/*
 * Logs two clock readings every second for comparison. The first is elapsed real time shifted by
 * the device-to-server offset taken at Start; the second is the offset computed fresh from
 * DateTime.Now.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    public class TimeTest : MonoBehaviour
    {

        private double _startDelta;

        // Start is called before the first frame update
        void Start()
        {
            // Example: realtimeSinceStartup 10 with an offset of 5 s gives 5, so one second later
            // the first log prints 6.
            _startDelta = Time.realtimeSinceStartup - (DateTime.Now - TimeSyncService.Instance.ServerTime).TotalSeconds;
            // Runs test immediately and then once per second; Unity finds the method by this name
            // string, so renaming test breaks it.
            InvokeRepeating("test",0f,1f);
        }

        private void test()
        {
            Debug.Log("Time since startup " + (Time.realtimeSinceStartup - _startDelta));
            Debug.Log("Time subtraction " + (DateTime.Now - TimeSyncService.Instance.ServerTime).TotalSeconds);
        }
    }
}
