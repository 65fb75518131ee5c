/*
 * Tracks which town and region are loaded, the previous ones, and lists of loaded scene names.
 * Only the location IDs are saved; the TownData and RegionData objects and the scene lists are
 * excluded from serialization. Changing CurrentTown or CurrentRegion notifies observers under
 * townLoaded or regionLoaded.
 */
using FullSerializer;
using ElleLin.TownData_v1;
using CalraNex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    [fsObject("LoadedScenesData_v1")]
    public class LoadedScenesData : ObservableObject
    {
        public static readonly string SerializationKey = "LoadedScenes";

        public class ObservableOptions
        {
            public static readonly string TownLoaded = "townLoaded";
            public static readonly string RegionLoaded = "regionLoaded";
        }

        /// <summary>
        /// Town IDs are strings and start null; region IDs are ints and start at 0.
        /// </summary>
        [SerializeField]
        public string CurrentTownLocationID { get; set; }
        [SerializeField]
        public string LastTownLocationID { get; set; }
        [SerializeField]
        public int CurrentRegionLocationID { get; set; }
        [SerializeField]
        public int LastRegionLocationID { get; set; }

        private TownData _currentTown;
        [fsIgnore]
        public TownData CurrentTown { get { return _currentTown; }
            set
            {
                // Compares by reference, so assigning the same TownData again does nothing while a
                // different instance fires townLoaded.
                if (_currentTown == value)
                {
                    return;
                }
                _currentTown = value;
                notifyObservers(ObservableOptions.TownLoaded);
            }
        }

        private RegionData _currentRegion;
        [fsIgnore]
        public RegionData CurrentRegion
        {
            get
            {
                return _currentRegion;
            }
            set
            {
                if (_currentRegion == value)
                {
                    return;
                }
                _currentRegion = value;
                notifyObservers(ObservableOptions.RegionLoaded);
            }
        }

        [fsIgnore]
        public TownData LastTownData { get; set; }
        [fsIgnore]
        public RegionData LastRegion { get; set; }

        [fsIgnore]
        public List<string> LoadedBaseScenes { get; set; }
        [fsIgnore]
        public List<string> LoadedScenes { get; set; }
        /// <summary>
        /// Each stack entry holds a whole list of scene names.
        /// </summary>
        [fsIgnore]
        public Stack<List<String>> NavigationStack { get; set; }

        /// <summary>
        /// Setting CurrentRegion and CurrentTown to null here fires no notification, because their
        /// backing fields already start null.
        /// </summary>
        public LoadedScenesData()
        {
            CurrentTownLocationID = null;
            LastTownLocationID = null;
            CurrentRegionLocationID = 0;
            LastRegionLocationID = 0;
            LastRegion = null;
            CurrentRegion = null;
            LastTownData = null;
            CurrentTown = null;
            NavigationStack = new Stack<List<string>>();
            LoadedScenes = new List<string>();
            LoadedBaseScenes = new List<string>();
        }

        /// <summary>
        /// Registers the two option names used by the CurrentTown and CurrentRegion setters.
        /// </summary>
        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.TownLoaded);
            AddObservableOption(ObservableOptions.RegionLoaded);
        }

    }

}
