/*
 * Opens the shop and settings screens by asking the view service for a view stack and placing a
 * screen on it. Each tab variant first puts the shop screen on the screen stack and then puts the
 * requested tab on the separate shop-tab stack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using CalraNex;


namespace ElleLin
{
    public class NavigationService
    {
        private ViewService _viewService;

        public NavigationService(ViewService viewService)
        {
            _viewService = viewService;
        }

        public void OpenShop()
        {
           _viewService.GetStack(ViewStackType.ScreenStack).This(ElleLin.View.ConstructionOption.ShopScreen);
        }

        public void OpenShopWithDiamondTab()
        {
            OpenShop();
            _viewService.GetStack(ViewStackType.ShopTabStack).This(ElleLin.View.ConstructionOption.ShopDiamandsTab);
        }

        public void OpenShopWithPremiumTab()
        {
            OpenShop();
            _viewService.GetStack(ViewStackType.ShopTabStack).This(ElleLin.View.ConstructionOption.ShopPremiumTab);
        }

        public void OpenShopWithDailyBonusCardsTab()
        {
            OpenShop();
            _viewService.GetStack(ViewStackType.ShopTabStack).This(ElleLin.View.ConstructionOption.ShopDailyBonusTab);
        }

        public void OpenSettings()
        {
            _viewService.GetStack(ViewStackType.ScreenStack).Next(ElleLin.View.ConstructionOption.SettingsScreen);
        }
    }
}
