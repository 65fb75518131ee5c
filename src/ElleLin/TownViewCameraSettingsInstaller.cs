/*
 * An asset installer that binds the town view camera's handler, zoom and move settings as
 * singletons. It binds exactly one input settings object, chosen by device type: the mouse
 * settings on Desktop and the base pointer settings on every other device.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "TownViewCameraSettingsInstaller", menuName = "Installers/TownViewCameraSettingsInstaller")]
    public class TownViewCameraSettingsInstaller : ScriptableObjectInstaller<TownViewCameraSettingsInstaller>
    {
        [SerializeField]
        private CameraHandler.Settings _cameraHandlerSettings = null;

        [SerializeField]
        private CameraMouseInputHandler.Settings _mouseControlledCameraSettings = null;

        /// <summary>
        /// This field's type is the base CameraPointerInputHandler.Settings, and it is bound for
        /// every device that is not Desktop.
        /// </summary>
        [SerializeField]
        private CameraPointerInputHandler.Settings _touchControlledCameraSettings = null;

        [SerializeField]
        private CameraZoomHandler.Settings _zoomSettings = null;

        [SerializeField]
        private CameraMoveHandler.Settings _moveSettings = null;

        public override void InstallBindings()
        {
            Container.BindInstance(_cameraHandlerSettings).AsSingle();
            Container.BindInstance(_zoomSettings).AsSingle();
            Container.BindInstance(_moveSettings).AsSingle();

            switch (SystemInfo.deviceType)
            {
                case DeviceType.Desktop:
                    Container.BindInstance(_mouseControlledCameraSettings).AsSingle();
                    break;
                case DeviceType.Handheld:
                default:
                    Container.BindInstance(_touchControlledCameraSettings).AsSingle();
                    break;
            }
        }
    }
}
