/*
 * Binds the region view's camera handler and its object selection handler into the scene
 * container.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RegionViewInstaller : MonoInstaller<RegionViewInstaller>
    {
        [SerializeField]
        Dependencies _dependencies = null;

        public override void InstallBindings()
        {
            // The camera handler is resolved from a subcontainer, created by instantiating the
            // camera prefab's context under CameraBase. One instance answers both CameraHandler
            // and RegionViewCameraHandler.
            Container.Bind(typeof(CameraHandler), typeof(RegionViewCameraHandler))
                .To<RegionViewCameraHandler>().FromSubContainerResolve().ByNewContextPrefab(_dependencies.CameraPrefab)
                .UnderTransform(_dependencies.CameraBase).AsSingle();

            // Because it is NonLazy and registered for IInitializable and IDisposable, it is
            // created at container build, initialized after setup and disposed on teardown.
            Container.Bind(typeof(RegionObjectSelectionHandler), typeof(IInitializable), typeof(IDisposable))
                .To<RegionObjectSelectionHandler>().AsSingle().NonLazy();
        }

        [Serializable]
        class Dependencies
        {
            [Header("Camera")]
            public RegionViewCameraInstaller CameraPrefab;
            public UnityEngine.Transform CameraBase;
        }
    }
}
