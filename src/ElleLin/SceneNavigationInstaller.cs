/*
 * Keeps one shared LoadingSceneData and binds the scene-loading, navigation and view services as
 * singletons.
 */
using Zenject;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The data object is created once in the constructor and the same reference is always
    /// returned. With the AsSingle binding below, every consumer reads and writes that one
    /// LoadingSceneData.
    /// </summary>
    public class LoadingSceneDataRepository
    {
        private LoadingSceneData _data;

        public LoadingSceneDataRepository()
        {
            _data = new LoadingSceneData();
        }

        public LoadingSceneData Data => _data;
    }

    public class SceneNavigationInstaller : MonoInstaller<SceneNavigationInstaller>
    {
        [SerializeField] private BackActionService.Settings _backActionSettings = null;

        public override void InstallBindings()
        {
            Container.Bind<SceneLoadingService>().AsSingle();
            Container.Bind<TownNavigationHandler>().AsSingle();
            Container.Bind<KingdomNavigationHandler>().AsSingle();
            Container.Bind<LoadingSceneDataRepository>().AsSingle();
            Container.Bind<NavigationService>().AsSingle();
            Container.Bind<ViewService>().AsSingle();
            // Supplies the inspector-assigned BackActionService settings instance to this
            // container.
            Container.BindInstance(_backActionSettings).AsSingle();
        }
    }
}
