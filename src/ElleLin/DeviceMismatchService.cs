using System;
using ElleLin.Backend;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the device mismatch popup when the loaded save was last written by another device,
    /// also for a mismatch reported before this service started.
    /// </summary>
    public class DeviceMismatchService : IInitializable, IDisposable
    {
        private RemoteSaveLoadService _remoteSaveLoadService;
        private DeviceMismatchPopup.Factory _popupFactory;

        public DeviceMismatchService(RemoteSaveLoadService remoteSaveLoadService, DeviceMismatchPopup.Factory popupFactory)
        {
            _remoteSaveLoadService = remoteSaveLoadService;
            _popupFactory = popupFactory;
        }

        public void Initialize()
        {
            _remoteSaveLoadService.OnLoadingSucceededDeviceMismatch += onLoadingSucceededDeviceMismatch;
            if (_remoteSaveLoadService.HasUnhandledDeviceMismatchMessages)
            {
                showPopup();
            }
        }

        public void Dispose()
        {
            _remoteSaveLoadService.OnLoadingSucceededDeviceMismatch -= onLoadingSucceededDeviceMismatch;
        }

        private void onLoadingSucceededDeviceMismatch(object sender, EventArgs e)
        {
            showPopup();
        }

        /// <summary>
        /// The mismatch counts as handled once the player confirms the popup.
        /// </summary>
        private void showPopup()
        {
            var popup = _popupFactory.Create(new DeviceMismatchPopup.ConstructionData(onOK));
            popup.Show();
        }

        private void onOK()
        {
            _remoteSaveLoadService.HasUnhandledDeviceMismatchMessages = false;
        }
    }
}
