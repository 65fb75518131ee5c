/*
 * Opens the shop on its diamond tab when the assigned AnimatedButton is clicked. The handler is
 * attached in Start and detached in OnDestroy. onClick is virtual, so subclasses can add steps
 * around the navigation.
 */
using UnityEngine;

namespace ElleLin
{
    public class ToDiamondShopButton : MonoBehaviour
    {
        private NavigationService _navigationService;
        [SerializeField] private AnimatedButton _button;

        [Zenject.Inject]
        private void Construct(NavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        private void Start()
        {
            _button.OnClick += onClick;
        }

        private void OnDestroy()
        {
            _button.OnClick -= onClick;
        }

        protected virtual void onClick()
        {
            _navigationService.OpenShopWithDiamondTab();
        }
    }
}
