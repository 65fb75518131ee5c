/*
 * Base class that sets up the coupon module and builds support-ticket links. Initialize must run
 * first. It finds or creates the CouponModule, keeps it across scene loads, configures and
 * registers it, attaches RedeemCouponPackage to its redeem event and captures user and device
 * details. OpenTicket later turns those details into a query string, signs it with an MD5 hash and
 * opens it in the browser.
 */
using System.Collections.Generic;
using Alvario.Modules.Coupons;
using UnityEngine;

public abstract class Redeemer : MonoBehaviour
{
    [HideInInspector]
    public CouponModule CouponModule;

    private bool automaticSupportTickets;
    private string paymentHashSecret;
    private string paymentUserID;
    private string languageInfo;

    private string server;
    private string portalID;
    private string userName;
    private string isApp;
    private string deviceType;
    private string osVersion;
    private string appVersion;
    private string userLevel;

    public void Initialize(int paymentGameID, string paymentUserID, string couponSalt, bool automaticSupportTickets = false, string server = "1", string userName = "UNDEFINED", string userLevel = "0")
    {
        this.CouponModule = GameObject.FindObjectOfType<CouponModule>() ?? new GameObject("CouponModule").AddComponent<CouponModule>();
        DontDestroyOnLoad(this.CouponModule);
        this.CouponModule.SetCouponModule(couponSalt, paymentGameID, automaticSupportTickets);
        Alvario.Modules.Core.ModuleManager.RegisterModule(this.CouponModule);
        // Removing before adding keeps a single subscription when Initialize runs more than once
        // on the same instance.
        this.CouponModule.CouponRedeemable -= this.RedeemCouponPackage;
        this.CouponModule.CouponRedeemable += this.RedeemCouponPackage;
        this.paymentUserID = paymentUserID;
        this.paymentHashSecret = "SUPPORT_HASH_SECRET_PLACEHOLDER"; // OTRS Secret
        this.server = server;
        this.languageInfo = Alvario.Languages.LanguageHelper.GetLanguageCode(Application.systemLanguage);
        this.userName = userName;

        // On other platforms isApp stays null, so OpenTicket leaves the parameter out there.
        if (Application.isMobilePlatform)
        {
            this.isApp = "1";
        }

        this.deviceType = SystemInfo.deviceType.ToString();
        this.osVersion = SystemInfo.operatingSystem.ToString();
        this.appVersion = Application.version.ToString();
        this.userLevel = userLevel;
    }

    public void OpenTicket()
    {
        string url = "https://support.game-host.example/index.php?";

        // The hash covers the secret, language, user, game ID and server in exactly this order;
        // the optional device and version fields appended below are not part of it.
        string processing = this.CouponModule.GetMd5Hash(this.paymentHashSecret + this.languageInfo + this.paymentUserID + this.CouponModule.PaymentGameID + this.server);

        url += "lang=" + this.languageInfo;
        url += "&game=" + this.CouponModule.PaymentGameID;
        url += "&server=" + this.server;
        url += "&user=" + this.paymentUserID;
        url += "&hash=" + processing;

        if (Application.isMobilePlatform && !string.IsNullOrEmpty(this.isApp))
        {
            url += "&isApp=" + this.isApp;
        }

        // Each optional field is appended only when non-empty; userLevel defaults to "0", so it is
        // normally present.
        if (!string.IsNullOrEmpty(this.deviceType))
        {
            url += "&devicetype=" + this.deviceType;
        }

        if (!string.IsNullOrEmpty(this.osVersion))
        {
            url += "&osversion=" + this.osVersion;
        }

        if (!string.IsNullOrEmpty(this.appVersion))
        {
            url += "&clientversion=" + this.appVersion;
        }

        if (!string.IsNullOrEmpty(this.userLevel))
        {
            url += "&userlevel=" + this.userLevel;
        }
        Application.OpenURL(url);
    }

    // Wird an jedem Projekt neu implementiert weil nicht trivial generisch zu definieren
    public abstract void RedeemCouponPackage(Dictionary<string, double> package);
}
