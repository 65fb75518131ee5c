/*
 * Connects a button to the coupon flow: a click opens the coupon input window through the
 * redeemer's CouponModule, and rewards the redeemer raises go to the currency or premium-time
 * service. Construct must run before Start, since Start subscribes through redeemer; the premium
 * service is looked up in the scene, and OnDestroy removes the module and reward subscriptions.
 */
namespace Alvario
{
    using Alvario.Modules.Coupons;
    using ElleLin;
    using UnityEngine;
    using Zenject;

    public class CouponRedeemButton : MonoBehaviour
    {
        private HardCurrencyService currencyService;
        private DataSaveHandler dataSaver;
        private PremiumTimeService premiumService;
        private CouponRedeemer redeemer;

        [Inject]
        private void Construct(HardCurrencyService currencyService, CouponRedeemer redeemer)
        {
            this.currencyService = currencyService;
            this.redeemer = redeemer;
            premiumService = FindObjectOfType<PremiumTimeService>();
        }

        private void Start()
        {
            GetComponent<AnimatedButton>().OnClick += OnClicked;

            redeemer.CouponModule.OnCloseCouponWindow += this.OnClosed;

            redeemer.OnHardCurrency += redeemDiamonds;
            redeemer.OnPremium += redeemPremium;
        }

        void OnDestroy()
        {
            redeemer.CouponModule.OnCloseCouponWindow -= this.OnClosed;

            redeemer.OnHardCurrency -= redeemDiamonds;
            redeemer.OnPremium -= redeemPremium;
        }

        private void redeemDiamonds(double amount)
        {
            currencyService.AddHardCurrency(amount);
        }

        private void redeemPremium(double amount)
        {
            // Converts amount from days to whole seconds, e.g. 1.5 * 86400 = 129600; the int cast
            // drops any fraction.
            premiumService.GrantBonus((int)(amount * 24 * 60 * 60));
        }

        public void OnClosed()
        {
            Debug.Log("Closed Window - Show rewards");
        }

        public void OnClicked()
        {
            redeemer.CouponModule.OpenCouponInputWindow();
        }
    }
}
