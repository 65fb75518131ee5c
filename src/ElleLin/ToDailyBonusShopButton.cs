/*
 * Opens the shop on its daily bonus cards tab when the assigned button is clicked; the handler is
 * attached in Start and removed in OnDestroy.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ToDailyBonusShopButton : MonoBehaviour
    {
        NavigationService _navigationService;
        [SerializeField]
        AnimatedButton _button;

        [Inject]
        void Construct(NavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        void Start()
        {
            _button.OnClick += onClick;
        }

        void OnDestroy()
        {
            _button.OnClick -= onClick;
        }

        /// <summary>
        /// Virtual, so subclasses can replace the click action.
        /// </summary>
        protected virtual void onClick()
        {
            _navigationService.OpenShopWithDailyBonusCardsTab();
        }
    }
}
