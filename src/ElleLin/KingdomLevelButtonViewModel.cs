/*
 * Button handler that, on each click, builds a kingdom-level description popup through
 * PopupCreationService and asks PopupHandler to display it.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class KingdomLevelButtonViewModel : MonoBehaviour
    {
        private PopupHandler _popupHandler;
        private PopupCreationService _popupCreationService;

        [SerializeField]
        private Button _button;

        [Inject]
        private void Construct(PopupHandler popupHandler, PopupCreationService popupCreationService)
        {
            _popupHandler = popupHandler;
            _popupCreationService = popupCreationService;
        }

        private void Start() => init();
        
        private void init()
        {
            _button.onClick.AddListener(onClick);
        }

        /// <summary>
        /// A new popup is created on every click rather than reused.
        /// </summary>
        private void onClick() 
        => _popupHandler.RequestDisplayPopup(_popupCreationService.CreateKingdomLevelDescriptionPopup());
    }
}
