/*
 * Sends the game into a town as a full scene change. It builds a scene list of the town view,
 * whose container receives the TownData as a singleton binding, plus the layout scene named by the
 * town's template. Building the list also records the town and its parent region as both current
 * and last in the shared loaded-scenes data. It then broadcasts town loading and kingdom
 * unloading, before any scene has loaded.
 */
using CalraNex;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TownNavigationHandler
    {
        private SceneLoadingService _sceneHandler;
        private TownTemplateRepository _townTemplates;
        private LoadedScenesData _loadedScenesData;
        private MessagingService _messager;
        public TownNavigationHandler(SceneLoadingService sceneHandler, TownTemplateRepository townTemplates, KingdomDataRepository repository, MessagingService messager)
        {
            _sceneHandler = sceneHandler;
            _townTemplates = townTemplates;
            _loadedScenesData = repository.Data.LoadedScenesData;
            _messager = messager;
        }
        public void NavigateToTown(TownData townData)
        {
            _sceneHandler.ChangeScenes(GetNavigateToTownOperations(townData));
        }
        public List<SceneLoadingOperation> GetNavigateToTownOperations(TownData townData)
        {
            TownTemplate townTemplate = _townTemplates.GetTemplateOfLocation(townData.LocationID);
            List<SceneLoadingOperation> operations = new List<SceneLoadingOperation>();
            operations.Add(
                new SceneLoadingOperation(
                    GeneralSceneName.TownView.ToString(),
                    baseScene: false,
                    contextAction: subContainer => subContainer.BindInstance<TownData>(townData).AsSingle()));
            operations.Add(new SceneLoadingOperation(townTemplate.LayoutTemplate.Type.ToString()));
            // MainMenuHandler reads these last-town and last-region fields later to offer a
            // return, and KingdomNavigationHandler resolves LastRegion from its saved ID.
            _loadedScenesData.LastRegion = townData.DataParent;
            _loadedScenesData.LastRegionLocationID = townData.DataParent.RegionID;
            _loadedScenesData.LastTownData = townData;
            _loadedScenesData.LastTownLocationID = townData.LocationID;
            _loadedScenesData.CurrentTown = townData;
            _loadedScenesData.CurrentTownLocationID = townData.LocationID;
            _loadedScenesData.CurrentRegion = townData.DataParent;
            _loadedScenesData.CurrentRegionLocationID = townData.DataParent.RegionID;
            _messager.Broadcast(TownEvents.TownLoading.ToString(), townData);
            _messager.Broadcast(GeneralEvents.KingdomUnLoaded.ToString());
            return operations;
        }
        public void NavigateToLastTown()
        {
            // Without a recorded town this logs an error and does nothing, so callers need no
            // check of their own.
            if(_loadedScenesData.LastTownData == null)
            {
                DevDebug.LogError("There is no last town to navigate to");
                return;
            }
            NavigateToTown(_loadedScenesData.LastTownData);
        }
    }
}
