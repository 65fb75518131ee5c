/*
 * Binds the town view's product path canvas, camera handler, town initializer and object selection
 * handler into the scene container.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TownViewInstaller : MonoInstaller<TownViewInstaller>
    {
        [SerializeField]
        private Dependencies _dependencies = null;

        public override void InstallBindings()
        {
            // The canvas is bound with the id ProductPathCanvas, so an injection point must
            // request that id to receive this Canvas.
            Container.BindInstance(_dependencies.ProductPathCanvas)
                .WithId("ProductPathCanvas").AsSingle();

            // This works as in the region view: the camera prefab's context is instantiated under
            // CameraBase, and its handler answers both CameraHandler and TownViewCameraHandler.
            Container.Bind(typeof(CameraHandler), typeof(TownViewCameraHandler))
                .To<TownViewCameraHandler>().FromSubContainerResolve()
                .ByNewContextPrefab(_dependencies.CameraPrefab)
                .UnderTransform(_dependencies.CameraBase).AsSingle();

            // TownInitializer is NonLazy and an IInitializable, so it is built at container setup
            // and its Initialize runs once all bindings are in place.
            Container.Bind(typeof(TownInitializer), typeof(IInitializable))
                .To<TownInitializer>().AsSingle().NonLazy();

            Container.Bind(typeof(TownObjectSelectionHandler), typeof(IInitializable), typeof(IDisposable))
                .To<TownObjectSelectionHandler>().AsSingle().NonLazy();
        }

        [Serializable]
        class Dependencies
        {
            [Header("Camera")]
            public TownViewCameraInstaller CameraPrefab;
            public UnityEngine.Transform CameraBase;

            [Header("Canvases")]
            public Canvas ProductPathCanvas;
        }
    }
}
