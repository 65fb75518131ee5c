/*
 * Diamond-shop button that first runs the back action service's current back action, and then
 * opens the shop through the base click handler.
 */
using UnityEngine;

namespace ElleLin
{
    public class ToDiamondShopAndClosePopupButton : ToDiamondShopButton
    {
        private BackActionService _backActionService;

        [Zenject.Inject]
        private void Construct(BackActionService backActionService)
        {
            _backActionService = backActionService;
        }

        protected override void onClick()
        {
            _backActionService.PerformBackAction();
            base.onClick();
        }
    }
}
