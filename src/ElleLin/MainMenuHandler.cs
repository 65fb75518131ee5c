/*
 * Decides whether the main menu may offer a return to the last town or to the region, and forwards
 * those two navigations to the town and kingdom navigation handlers. Both flags are computed once
 * at construction and again whenever the shared loaded-scenes data reports a region or town load.
 * Each flag's setter notifies its own observable option only when the value actually changes.
 * Dispose detaches the two listeners from the shared data.
 */
using System;
using CalraNex;

namespace ElleLin
{
    public class MainMenuHandler : ObservableObject, IDisposable
    {
        public class ObservableOptions
        {
            public static readonly string AllowTownNavigation = "townNav";
            public static readonly string AllowKingdomNavigation = "kingdomNav";
        }
        private KingdomNavigationHandler _kingdomNavigationHandler;
        private TownNavigationHandler _townNavigationHandler;
        private LoadedScenesData _loadedScenesData;
        private bool _navigateToLastTownAllowed;
        private bool _navigateToKingdomAllowed;
        public bool NavigateToLastTownAllowed
        {
            get => _navigateToLastTownAllowed;
            set
            {
                if (_navigateToLastTownAllowed == value)
                {
                    return;
                }
                _navigateToLastTownAllowed = value;
                notifyObservers(ObservableOptions.AllowTownNavigation);
            }
        }
        public bool NavigateToRegionAllowed
        {
            get => _navigateToKingdomAllowed;
            set
            {
                if (_navigateToKingdomAllowed == value)
                {
                    return;
                }
                _navigateToKingdomAllowed = value;
                notifyObservers(ObservableOptions.AllowKingdomNavigation);
            }
        }
        public MainMenuHandler(KingdomNavigationHandler kingdomNavigationHandler, TownNavigationHandler townNavigationHandler, KingdomDataRepository repository, KingdomDataService kdService)
        {
            _kingdomNavigationHandler = kingdomNavigationHandler;
            _townNavigationHandler = townNavigationHandler;
            _loadedScenesData = repository.Data.LoadedScenesData;
            checkNavigationButtonDisplay();
            initObserver();
        }
        private void initObserver()
        {
            _loadedScenesData.addObserver(LoadedScenesData.ObservableOptions.RegionLoaded, checkNavigationButtonDisplay);
            _loadedScenesData.addObserver(LoadedScenesData.ObservableOptions.TownLoaded, checkNavigationButtonDisplay);
        }
        protected override void initObserverOptions()
        {
            AddObservableOption(ObservableOptions.AllowKingdomNavigation);
            AddObservableOption(ObservableOptions.AllowTownNavigation);
        }
        public void Dispose()
        {
            // The same method group is passed as when adding, so the delegates compare equal and
            // the listeners are found and removed.
            _loadedScenesData.removeObserver(LoadedScenesData.ObservableOptions.RegionLoaded, checkNavigationButtonDisplay);
            _loadedScenesData.removeObserver(LoadedScenesData.ObservableOptions.TownLoaded, checkNavigationButtonDisplay);
        }
        private void checkNavigationButtonDisplay()
        {
            // Town return is offered only outside a town (no current town) and only after some
            // town was visited. Region return is the opposite case, offered while inside a town
            // that recorded its region. For example, after entering a town both LastTownData and
            // CurrentTown are set, so town return is off and region return is on.
            NavigateToLastTownAllowed = _loadedScenesData.LastTownData != null && _loadedScenesData.CurrentTown == null;
            NavigateToRegionAllowed = _loadedScenesData.LastRegion != null && _loadedScenesData.CurrentTown != null;
        }
        public void NavigateToKingdom()
        {
            _kingdomNavigationHandler.NavigateToKingdom();
        }
        public void NavigateToLastTown()
        {
            _townNavigationHandler.NavigateToLastTown();
        }
    }
}
