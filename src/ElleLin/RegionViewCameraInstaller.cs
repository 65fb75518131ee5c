/*
 * Zenject installer for the region view camera. It binds the scene camera and the look-at target,
 * picks a mouse or touch pointer handler based on the device type, and registers the zoom, move
 * and camera handlers as singletons created at startup. Their interface bindings let Zenject tick,
 * initialize and dispose them.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RegionViewCameraInstaller : MonoInstaller<RegionViewCameraInstaller>
    {
        [SerializeField]
        private Dependencies _dependencies = null;

        [System.Serializable]
        private class Dependencies
        {
            public Camera SceneMainCamera = null;
            public Transform LookAtTarget = null;
        }

        public override void InstallBindings()
        {
            // This id has to match the [Inject(Id = "MainCamera")] parameter on the camera handler
            // constructors.
            Container.Bind<Camera>().WithId("MainCamera").FromInstance(_dependencies.SceneMainCamera);
            Container.BindInstance(_dependencies.LookAtTarget).AsSingle();

            switch (SystemInfo.deviceType)
            {
                case DeviceType.Desktop:
                    Container.Bind<CameraPointerInputHandler, System.IDisposable, CameraMouseInputHandler>().To<CameraMouseInputHandler>().AsSingle().NonLazy();
                    break;
                case DeviceType.Handheld:
                // Every device type other than Desktop, including consoles and unknown types,
                // falls through to touch input.
                default:
                    Container.Bind<CameraPointerInputHandler, System.IDisposable, CameraTouchInputHandler>().To<CameraTouchInputHandler>().AsSingle().NonLazy();
                    break;
            }

            // FromResolve reuses the one pointer handler chosen above as the ITickable, so no
            // second instance is created.
            Container.Bind<ITickable>().To<CameraPointerInputHandler>().FromResolve().NonLazy();
            Container.Bind<CameraZoomHandler>().AsSingle().NonLazy();
            Container.Bind<CameraMoveHandler, ILateTickable, System.IDisposable>().To<CameraMoveHandler>().AsSingle().NonLazy();
            Container.Bind<CameraHandler, RegionViewCameraHandler, IInitializable, System.IDisposable>().To<RegionViewCameraHandler>().AsSingle().NonLazy();
            Container.Bind<ILateTickable>().To<CameraHandler>().FromResolve().NonLazy();

            if (Application.isEditor)
            {
                // The gizmo drawer is added as a new component on this installer's GameObject, and
                // only while running in the editor.
                Container.Bind<CameraZoomGizmoDrawHandler>().FromNewComponentOn(gameObject).AsSingle().When(context => Application.isEditor).NonLazy();
            }
        }
    }
}
