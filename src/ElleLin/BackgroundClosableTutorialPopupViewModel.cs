/*
 * A tutorial popup that closes when its background is tapped or the back action fires. Both routes
 * share onClick, which closes the popup and then disables the background button and the image
 * raycast, so further taps on the background do nothing.
 */
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class BackgroundClosableTutorialPopupViewModel : TutorialPopupViewModel
    {
        private BackActionService _backActionService;
        
        [UnityEngine.SerializeField] private Button _backgroundButton;
        [UnityEngine.SerializeField] private Image _image;

        [Inject]
        private void Construct(BackActionService backActionService)
        {
            _backActionService = backActionService;
            _backgroundButton.onClick.AddListener(onClick);
            _backActionService.AddBackAction(onClick);
        }

        protected virtual void OnDestroy()
        {
            if(_backActionService.HasBackActionRegisted(onClick))
                _backActionService.RemoveBackAction(onClick);
        }

        private void onClick()
        {
            closePopup();
            _backgroundButton.interactable = false;
            _image.raycastTarget = false;
        }
    }
}
