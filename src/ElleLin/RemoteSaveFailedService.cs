using System;
using ElleLin.Backend;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the save failed popup when a save to the server fails; trying again sends the same
    /// save once more. At most one popup is open at a time.
    /// </summary>
    public class RemoteSaveFailedService : IInitializable, IDisposable
    {
        private RemoteSaveLoadService _remoteSaveLoadService;
        private SaveFailedPopup.Factory _popupFactory;

        private SaveFailedPopup _currentPopup;

        public RemoteSaveFailedService(RemoteSaveLoadService remoteSaveLoadService, SaveFailedPopup.Factory popupFactory)
        {
            _remoteSaveLoadService = remoteSaveLoadService;
            _popupFactory = popupFactory;
        }

        public void Initialize()
        {
            _remoteSaveLoadService.OnSavingFailed += onSavingFailed;
        }

        public void Dispose()
        {
            _remoteSaveLoadService.OnSavingFailed -= onSavingFailed;
        }

        private void onSavingFailed(object sender, RequestErrorEventArgs e)
        {
            // A popup whose object was destroyed compares equal to null under Unity and counts as
            // gone.
            if (_currentPopup != null)
                return;

            _currentPopup = _popupFactory.Create(new SaveFailedPopup.ConstructionData(onTryAgain, onClose));
            _currentPopup.Show();
        }

        private void onTryAgain()
        {
            _remoteSaveLoadService.Save();
        }

        /// <summary>
        /// Runs on every close, also after trying again, so a later failure can open a new popup.
        /// </summary>
        private void onClose()
        {
            _currentPopup = null;
        }
    }
}
