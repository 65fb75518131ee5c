/*
 * Redeems coupon packages by mapping each entry's key to an event. HardCurrency and Premium
 * amounts are raised through OnHardCurrency and OnPremium, and other keys are only logged. After
 * the whole package is processed, the save handler is asked to save once. Awake initializes the
 * base redeemer from the serialized config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CouponRedeemer : Redeemer
    {

        [SerializeField]
        private AlvarioConfig config;

        private HardCurrencyService currencyService;
        private DataSaveHandler dataSaver;
        private PremiumTimeService premiumService;

        [Inject]
        private void Construct(DataSaveHandler dataSaver)
        {
            this.dataSaver = dataSaver;
        }

        public override void RedeemCouponPackage(Dictionary<string, double> package)
        {
            foreach (var redeem in package)
            {
                switch (redeem.Key)
                {
                    case "HardCurrency":
                        OnHardCurrency?.Invoke(redeem.Value);
                        break;
                    case "Premium":
                        OnPremium?.Invoke(redeem.Value);
                        break;
                    default:
                        Debug.Log("Not Redeeming " + redeem.Key);
                        break;
                }
            }
            // The save runs after all entries, even when no key matched or the package is empty.
            dataSaver.Save(true);
        }


        void Awake()
        {
            // Game ID, user ID and coupon salt come from the config; the remaining arguments are
            // fixed literals.
            Initialize(
                    config.GameID,
                    config.UserID.ToString(),
                    config.CouponSalt,
                    true,
                    "1",
                    "UNDEFINED",
                    "0"
                );
        }

        public event Action<double> OnHardCurrency;
        public event Action<double> OnPremium;
    }
}
