/*
 * Loads and unloads Unity scenes as coroutines run by the injected AsyncProcessor, keeping the
 * shared loading data and loaded-scenes data in step. A scene change first unloads every scene
 * listed in LoadedScenes, then loads its operations additively one after another. An additional
 * load keeps what is open, then pushes the batch's scene names onto the navigation stack and
 * registers a back action that unloads that batch again. Both paths set a busy flag at the start
 * and clear it, along with the batch's entries in the shared operation lists, after the last scene
 * loads.
 */
using CalraNex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;
using Scene = UnityEngine.SceneManagement.Scene;

namespace ElleLin
{
    public class SceneLoadingService 
    {
        private ZenjectSceneLoader _loader;
        private AsyncProcessor _processor;
        private MessagingService _messager;
        private BackActionService _backActionService;
        private LoadingSceneData _loadingSceneData;
        private LoadedScenesData _loadedScenesData;

        public SceneLoadingService(ZenjectSceneLoader loader, AsyncProcessor processor, MessagingService messager, BackActionService backActionService, LoadingSceneDataRepository loadingScenesDataRepository, KingdomDataRepository repository)
        {
            _loader = loader;
            _processor = processor;
            _messager = messager;
            _backActionService = backActionService;
            _loadingSceneData = loadingScenesDataRepository.Data;
            _loadedScenesData = repository.Data.LoadedScenesData;
        }
        /// <summary>
        /// Returns at once; callers follow progress through the SceneLoadingStarted, SceneUnloaded
        /// and SceneLoaded broadcasts and the ChangingScene flag.
        /// </summary>
        public void ChangeScenes(List<SceneLoadingOperation> operations)
        {
            _loadingSceneData.ChangingScene = true;
            initSceneLoading(operations);
            _processor.StartCoroutine(operateSceneChange(operations));
        }
        public void ChangeScenes(IEnumerable<string> sceneNames)
        {
            ChangeScenes(CreateLoadingOperations(sceneNames));
        }
        public void LoadScenes(List<SceneLoadingOperation> operations)
        {
            _loadingSceneData.AdditionalSceneLoading = true;
            initSceneLoading(operations);
            _processor.StartCoroutine(operateAdditionalLoading(operations));
        }
        public void LoadScenes(IEnumerable<string> sceneNames)
        {
            LoadScenes( CreateLoadingOperations(sceneNames));
        }
        public List<SceneLoadingOperation> CreateLoadingOperations(IEnumerable<string> sceneNames)
        {
            List<SceneLoadingOperation> operations = new List<SceneLoadingOperation>();
            foreach (string name in sceneNames)
            {
                operations.Add(new SceneLoadingOperation(name));
            }
            return operations;
        }

        private void initSceneLoading(List<SceneLoadingOperation> operations)
        {
            // Operations accumulate in the shared list until the coroutine running their batch
            // removes them at its end.
            _loadingSceneData.SceneLoadingOperations.AddRange(operations);
            _messager.Broadcast(GeneralEvents.SceneLoadingStarted.ToString(), _loadingSceneData.SceneLoadingOperations);
        }

        private void navigateBack()
        {
            // Pops the most recent additional batch, so back actions undo loads in last-in,
            // first-out order; an empty stack does nothing.
            if(_loadedScenesData.NavigationStack.Count == 0)
            {
                return;
            }
            unloadScenes(_loadedScenesData.NavigationStack.Pop());
        }
        private void unloadScenes(List<string> sceneNames)
        {
            if(sceneNames == null || sceneNames.Count == 0)
            {
                return;
            }
            _processor.StartCoroutine(operateUnloadScenes(sceneNames));
        }

        private IEnumerator operateSceneChange(List<SceneLoadingOperation> operations)
        {
            // Unloading finishes before any load starts. Scenes loaded as base scenes are recorded
            // by this service in LoadedBaseScenes rather than LoadedScenes, so this unload pass
            // does not touch them.
            yield return operateUnloadAllScenes();
            yield return operateSceneLoading(operations);
        }
        private IEnumerator operateSceneLoading(List<SceneLoadingOperation> operations)
        {
            yield return executeSceneLoadingOperations(operations);
            _loadingSceneData.HandledLoadingOperations.Clear();
            // Removes only this batch's operations, leaving any other batch still in progress in
            // the shared list.
            _loadingSceneData.SceneLoadingOperations.RemoveAll(operations.Contains);
            _loadingSceneData.ChangingScene = false;
        }
        private IEnumerator operateAdditionalLoading(List<SceneLoadingOperation> operations)
        {
            yield return executeSceneLoadingOperations(operations);
            // The push and the back action registration both come only after every scene of the
            // batch has loaded.
            _loadedScenesData.NavigationStack.Push(operations.Select(operation => operation.SceneName).ToList());
            _backActionService.AddBackAction(navigateBack);
            _loadingSceneData.HandledLoadingOperations.Clear();
            _loadingSceneData.SceneLoadingOperations.RemoveAll(operations.Contains);
            _loadingSceneData.AdditionalSceneLoading = false;
        }
        private IEnumerator executeSceneLoadingOperations(List<SceneLoadingOperation> operations)
        {
            foreach (SceneLoadingOperation operation in operations)
            {
                // Each load is awaited before the next begins, so scenes load in list order; the
                // context action goes to Zenject so it can add bindings to that scene's container.
                AsyncOperation loadingOperation = _loader.LoadSceneAsync(operation.SceneName, LoadSceneMode.Additive, operation.ContextAction);
                _loadingSceneData.HandledLoadingOperations.Add(loadingOperation);
                yield return loadingOperation;
                if (operation.IsBaseScene)
                {
                    _loadedScenesData.LoadedBaseScenes.Add(operation.SceneName);
                }
                else
                {
                    _loadedScenesData.LoadedScenes.Add(operation.SceneName);
                }
                _messager.Broadcast(GeneralEvents.SceneLoaded.ToString(), operation.SceneName);
            }
        }
        private IEnumerator operateUnloadScenes(List<string> sceneNames)
        {
            foreach (string name in sceneNames)
            {
                yield return unloadScene(name);
            }
        }
        private IEnumerator operateUnloadAllScenes()
        {
            // Iterates a copy because unloadScene removes each name from LoadedScenes while the
            // loop runs, and changing a List during foreach throws.
            List<string> loadedScenesCopy = _loadedScenesData.LoadedScenes.ToList();
            foreach (string name in loadedScenesCopy)
            {
                yield return unloadScene(name);
            }
            // Clears anything left after the per-scene removals, so LoadedScenes is empty before
            // loading starts.
            _loadedScenesData.LoadedScenes.Clear();
        }
        private IEnumerator unloadScene(string name)
        {
            yield return SceneManager.UnloadSceneAsync(name);
            _loadedScenesData.LoadedScenes.Remove(name);
            _messager.Broadcast(GeneralEvents.SceneUnloaded.ToString(), name);
        }
    }
}
