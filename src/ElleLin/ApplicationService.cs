using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Sets the default back action, which opens the exit game popup when no other back action is
    /// registered, and quits the application.
    /// </summary>
    public class ApplicationService
    {
        private BackActionService _backActionService;
        private ExitGamePopupViewModel.Factory _exitGamePopupFactory;
        private PopupHandler _popupHandler;

        public ApplicationService(BackActionService backActionService, ExitGamePopupViewModel.Factory exitGamePopupFactory, PopupHandler popupHandler)
        {
            _backActionService = backActionService;
            _exitGamePopupFactory = exitGamePopupFactory;
            _popupHandler = popupHandler;

            SetDefaultAction();
        }

        public void SetDefaultAction()
        {
            _backActionService.SetDefaultBackAction(showExitGamePopup);
        }

        public void QuitApplication()
        {
            Application.Quit();
        }

        private void showExitGamePopup()
        {
            _popupHandler.RequestDisplayPopup(_exitGamePopupFactory.Create());
        }
    }
}
