/*
 * Holds one timed action event on a producer and raises PropertyChanged for observers. It keeps
 * the event's duration, diamond chance settings, worker and level bonuses, and the diamonds, money
 * and glory gained while it runs. Activating it stamps StartTime with Time.realtimeSinceStartup
 * and zeroes the gains, so StartTime and Duration give the IRemainingTime extensions the time
 * left. Toggling AdBonus stretches or shrinks Duration by BonusDurationFactor, and each instance
 * takes a sequential Id from a static counter.
 */
using FullSerializer;
using Teldator.Config;
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    public class ActionEvent : INotifyPropertyChanged, IRemainingTime
    {
        /// <summary>
        /// Property names passed in PropertyChanged; all three currency setters share
        /// CurrencyGained, so a listener cannot tell from the name which gain changed.
        /// </summary>
        public class ObservableOptions
        {
            public static readonly string EventActivity = "eventActive";
            public static readonly string CurrencyGained = "CurrencyGained";
            public static readonly string AdBonus = "AdBonus";
        }

        /// <summary>
        /// One counter for all instances, incremented once per construction, so the first event
        /// gets Id 0, the next 1, and so on.
        /// </summary>
        private static int ids = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public float StartTime { get; private set; }
        public float Duration { get; private set; }
        public float BonusDurationFactor { get; private set; }
        public float DiamondChance { get; private set; }
        public Expression DiamondChanceReduction { get; private set; }
        /// <summary>
        /// Publicly settable; the constructor seeds it with DiamondChanceReduction evaluated at 0.
        /// </summary>
        public double CurrentDiamondChanceReduction { get; set; }
        public ProducerData Target { get; private set; }
        public int WorkerBonus { get; private set; }
        public int LevelBonus { get; private set; }

        public int DiamondsGained
        {
            get { return gainedDiamonds; }
            set
            {
                // The equality guard means assigning the current value raises no event; the same
                // pattern holds in every setter below.
                if (gainedDiamonds == value)
                {
                    return;
                }
                gainedDiamonds = value;
                NotifyPropertyChanged(ObservableOptions.CurrencyGained);
            }
        }

        public double MoneyGained
        {
            get { return gainedMoney; }
            set
            {
                if (gainedMoney == value)
                {
                    return;
                }
                gainedMoney = value;
                NotifyPropertyChanged(ObservableOptions.CurrencyGained);
            }
        }

        public double GloryGained
        {
            get { return gainedGlory; }
            set
            {
                if (gainedGlory == value)
                {
                    return;
                }
                gainedGlory = value;
                NotifyPropertyChanged(ObservableOptions.CurrencyGained);
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                {
                    return;
                }

                isActive = value;

                // Only activation resets state; deactivating keeps StartTime and the gains so they
                // can still be read after the event ends. Zeroing a gain raises CurrencyGained
                // only if that gain was not already 0.
                if (isActive == true)
                {
                    this.StartTime = Time.realtimeSinceStartup;
                    DiamondsGained = 0;
                    MoneyGained = 0;
                    GloryGained = 0;
                }

                NotifyPropertyChanged(ObservableOptions.EventActivity);
            }
        }

        public bool AdBonus
        {
            get
            {
                return adBonus;
            }
            set
            {
                if (adBonus == value)
                {
                    return;
                }

                adBonus = value;

                // Example: Duration 30 and factor 2 give 60 when the bonus turns on and 30 again
                // when it turns off. The early return above keeps multiply and divide alternating.
                // StartTime is untouched, so the remaining time jumps at once.
                if (adBonus == true)
                {
                    this.Duration *= BonusDurationFactor;
                }
                else
                {
                    this.Duration /= BonusDurationFactor;
                }

                NotifyPropertyChanged(ObservableOptions.AdBonus);
            }
        }

        [SerializeField]
        private bool isActive;
        [SerializeField]
        private bool adBonus;
        [SerializeField]
        private int gainedDiamonds;
        [SerializeField]
        private double gainedMoney;
        [SerializeField]
        private double gainedGlory;
        public PopupViewModel CurrentPopup;
        public NotificationData CurrentNotificationData;

        public int Id { get; private set; }

        public ActionEvent(ProducerData target,
                           float duration,
                           float diamondChance,
                           Expression diamondChanceReduction,
                           float bonusDurationFactor,
                           int workerBonus,
                           int levelBonus)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("ProducerData target is null");
            }

            // The Id is taken before the increment.
            Id = ids;
            ids++;
            Target = target;
            Duration = duration;

            DiamondChance = diamondChance;
            DiamondChanceReduction = diamondChanceReduction;
            CurrentDiamondChanceReduction = DiamondChanceReduction.Evaluate(0);
            BonusDurationFactor = bonusDurationFactor;
            WorkerBonus = workerBonus;
            LevelBonus = levelBonus;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the notification does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
