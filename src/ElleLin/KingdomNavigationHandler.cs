/*
 * Moves the game back to the kingdom view. It saves, builds a load list of the region view and
 * main region scenes, and hands that list to the scene loader, which first unloads the current
 * non-base scenes. Building the list also announces the kingdom as loaded. When a town is open, it
 * also announces that town's unloading and clears the current-town fields in the shared
 * loaded-scenes data.
 */
using System.Collections.Generic;
using CalraNex;

namespace ElleLin
{
    public class KingdomNavigationHandler
    {
        private KingdomDataRepository _dataRepository;
        private SceneLoadingService _sceneHandler;
        private LoadedScenesData _loadedScenesData;
        private MessagingService _messager;
        private DataSaveHandler _dataSaveHandler;
        public KingdomNavigationHandler(SceneLoadingService sceneHandler, KingdomDataRepository repository, MessagingService messager, DataSaveHandler dataSaveHandler)
        {
            _dataRepository = repository;
            _sceneHandler = sceneHandler;
            _loadedScenesData = repository.Data.LoadedScenesData;
            _messager = messager;
            _dataSaveHandler = dataSaveHandler;
            setLastRegionData();
        }
        private void setLastRegionData()
        {
            // A location ID of 0 means no region was recorded, and a region object that is already
            // present is kept. So the lookup runs only when an ID was saved but its data has not
            // been resolved yet.
            if(_loadedScenesData.LastRegionLocationID == 0 || _loadedScenesData.LastRegion != null)
            {
                return;
            }
            _loadedScenesData.LastRegion = _dataRepository.Data.GetRegionDataOfType(_loadedScenesData.LastRegionLocationID);
        }
        public void NavigateToKingdom()
        {
            _dataSaveHandler.Save(false);
            _sceneHandler.ChangeScenes(GetNavigateToKingdomOperations());
        }
        public List<SceneLoadingOperation> GetNavigateToKingdomOperations()
        {
            List<SceneLoadingOperation> operations = new List<SceneLoadingOperation>();
            operations.Add(new SceneLoadingOperation(GeneralSceneName.RegionView.ToString()));
            operations.Add(new SceneLoadingOperation(GeneralSceneName.MainRegion.ToString()));
            _messager.Broadcast(GeneralEvents.KingdomLoaded.ToString());
            if (_loadedScenesData.CurrentTown != null)
            {
                _messager.Broadcast<TownData>(TownEvents.TownUnloading.ToString(),_loadedScenesData.CurrentTown);
                _loadedScenesData.CurrentTown = null;
                _loadedScenesData.CurrentTownLocationID = null;
            }
            return operations;
        }
    }
}
