using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// A bonus granted for a time: while its data's Expires lies ahead of the synced clock the
    /// service gives ValueIfBonusActive, otherwise DefaultValue. Subclasses hand in the saved bonus
    /// data and the values.
    /// </summary>
    public abstract class TimedBonusService<TBonus, TValue> : MonoBehaviour where TBonus : ITimedBonus
    {
        public event Action<TimedBonusService<TBonus, TValue>, TBonus> OnBonusTimeExtended;

        public event Action<TimedBonusService<TBonus, TValue>, TBonus> OnBonusExpired;

        private bool _wasActive;

        public TBonus Bonus { get; protected set; }

        /// <summary>
        /// Seconds one grant adds.
        /// </summary>
        public float BonusTime { get; protected set; }

        public TValue DefaultValue { get; protected set; }

        public TValue ValueIfBonusActive { get; protected set; }

        public TValue BonusValue
        {
            get { return IsBonusActive ? ValueIfBonusActive : DefaultValue; }
        }

        public bool IsBonusActive
        {
            get { return Bonus.Expires > TimeSyncService.Instance.Now; }
        }

        public DateTime BonusExpirationDate
        {
            get { return Bonus.Expires; }
        }

        /// <summary>
        /// The time left; zero once the bonus has run out.
        /// </summary>
        public TimeSpan BonusDuration
        {
            get { return IsBonusActive ? Bonus.Expires - TimeSyncService.Instance.Now : TimeSpan.Zero; }
        }

        /// <summary>
        /// Tells OnBonusExpired when a running bonus has run out.
        /// </summary>
        private void Update()
        {
            if (_wasActive && !IsBonusActive && OnBonusExpired != null)
            {
                OnBonusExpired(this, Bonus);
            }
            _wasActive = IsBonusActive;
        }

        public void GrantBonus()
        {
            GrantBonus(BonusTime);
        }

        /// <summary>
        /// Adds the seconds to a running bonus, or starts the bonus now when it has run out.
        /// </summary>
        public virtual void GrantBonus(float seconds)
        {
            DateTime start = IsBonusActive ? Bonus.Expires : TimeSyncService.Instance.Now;
            Bonus.Expires = start.AddSeconds(seconds);

            if (OnBonusTimeExtended != null)
            {
                OnBonusTimeExtended(this, Bonus);
            }
        }
    }
}
