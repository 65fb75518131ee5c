/*
 * Zenject installer for the town view camera. It binds the scene camera under the MainCamera id
 * and the look-at target, picks mouse or touch pointer input based on the device type, and
 * registers the town camera, zoom and move handlers as singletons created at startup.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TownViewCameraInstaller : MonoInstaller<TownViewCameraInstaller>
    {
        [SerializeField]
        private Dependencies _dependencies = null;

        [Serializable]
        private class Dependencies
        {
            public Camera SceneMainCamera = null;
            public Transform LookAtTarget = null;
        }

        public override void InstallBindings()
        {
            Container.Bind<Camera>().WithId("MainCamera").FromInstance(_dependencies.SceneMainCamera);
            Container.BindInstance(_dependencies.LookAtTarget).AsSingle();

            switch (SystemInfo.deviceType)
            {
                case DeviceType.Desktop:
                    Container.Bind<CameraPointerInputHandler, CameraMouseInputHandler, System.IDisposable>().To<CameraMouseInputHandler>().AsSingle().NonLazy();
                    break;
                case DeviceType.Handheld:
                default:
                    Container.Bind<CameraPointerInputHandler, CameraTouchInputHandler, System.IDisposable>().To<CameraTouchInputHandler>().AsSingle().NonLazy();
                    break;
            }

            // FromResolve makes the already-chosen pointer handler the ITickable, so the same
            // instance is the one that gets ticked.
            Container.Bind<ITickable>().To<CameraPointerInputHandler>().FromResolve().NonLazy();
            // The handler is also bound under TownViewCameraHandler so that
            // TownViewMoveAreaInitializer can inject the concrete type. The IInitializable and
            // IDisposable bindings let Zenject call Initialize and Dispose.
            Container.Bind<CameraHandler, IInitializable, System.IDisposable, TownViewCameraHandler>().To<TownViewCameraHandler>().AsSingle().NonLazy();
            // FromResolve points ILateTickable at the single camera handler bound above.
            // CameraMoveHandler is bound as an ILateTickable too, so both receive late ticks.
            Container.Bind<ILateTickable>().To<CameraHandler>().FromResolve().NonLazy();
            Container.Bind<CameraZoomHandler, System.IDisposable>().To<CameraZoomHandler>().AsSingle().NonLazy();
            Container.Bind<CameraMoveHandler, ILateTickable, System.IDisposable>().To<CameraMoveHandler>().AsSingle().NonLazy();
        }
    }
}
