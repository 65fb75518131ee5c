/*
 * Counts seconds of frame time while running. On reaching MaxTime it stops itself and raises
 * OnTimerFinished once; Restart begins again from zero or from a given start time.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    public class SilentSaveTimer : MonoBehaviour
    {
        public float MaxTime { get; set; }
        public float CurrentTime { get; private set; }
        public bool IsRunning { get; private set; }

        public event EventHandler<EventArgs> OnTimerFinished;

        private void Awake()
        {
            IsRunning = false;
        }

        private void Update()
        {
            if (IsRunning)
            {
                CurrentTime += Time.deltaTime;

                // CurrentTime is not clamped, so it can overshoot MaxTime by part of a frame and
                // keeps that value until the next restart.
                if (CurrentTime >= MaxTime)
                {
                    FinalizeTimer();
                }
            }
        }

        private void FinalizeTimer()
        {
            IsRunning = false;
            RaiseTimerFinishedEvent(new EventArgs());
        }

        private void RaiseTimerFinishedEvent(EventArgs e)
        {
            if (OnTimerFinished == null)
                return;

            OnTimerFinished(this, e);
        }

        public void Restart()
        {
            IsRunning = true;
            CurrentTime = 0f;
        }

        /// <summary>
        /// Restart() zeroes the time first, so the given start time has to be set after it.
        /// </summary>
        public void Restart(float time)
        {
            Restart();
            CurrentTime = time;
        }
    }
}
