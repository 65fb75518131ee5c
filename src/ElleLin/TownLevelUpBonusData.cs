/*
 * Keeps one observable level: the setter stores a new LevelOfLastBonus and then raises
 * PropertyChanged with the name held in ObservableOptions, so listeners can match on that string.
 * The fsObject attribute names the type for FullSerializer.
 */
using FullSerializer;
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The last town level whose level-up bonus was taken or thrown away; levels above it have a
    /// bonus waiting.
    /// </summary>
    [fsObject("TownLevelUpBonusData_v1")]
    public class TownLevelUpBonusData : INotifyPropertyChanged
    {
        public class ObservableOptions
        {
            public static readonly string LevelOfLastBonus = nameof(LevelOfLastBonus);
        }

        public static readonly string SerializationKey = "TownLevelUpBonusDatas";

        private int _levelOfLastBonus = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        [SerializeField]
        public int LevelOfLastBonus
        {
            get { return _levelOfLastBonus; }
            set
            {
                // Setting the same level again returns here, so listeners hear only real changes.
                if (_levelOfLastBonus == value) return;
                _levelOfLastBonus = value;
                notifyPropertyChanged(ObservableOptions.LevelOfLastBonus);
            }
        }

        private void notifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check skips the call.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
