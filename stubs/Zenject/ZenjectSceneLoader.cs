// Zenject replacement (our own small DI container): ZenjectSceneLoader, scene loads that pass extra bindings to the new scene's context.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class ZenjectSceneLoader
    {
        /// <summary>
        /// Only the extra bindings are stored here. Zenject's own loader also takes a container
        /// relationship and late bindings, which this stub lacks.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null)
        {
            SceneContext.ExtraBindingsInstallMethod = extraBindings;
            SceneManager.LoadScene(sceneName, loadMode);
        }

        public void LoadScene(int sceneIndex, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null)
        {
            SceneContext.ExtraBindingsInstallMethod = extraBindings;
            SceneManager.LoadScene(sceneIndex, loadMode);
        }

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null)
        {
            SceneContext.ExtraBindingsInstallMethod = extraBindings;
            return SceneManager.LoadSceneAsync(sceneName, loadMode);
        }
    }
}
