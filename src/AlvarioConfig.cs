/*
 * Inspector-editable asset holding the game's identifiers, API key, version, store package names
 * and service addresses, with separate test and live URLs. Properties mostly pass fields through:
 * UserID derives a number from the device identifier, MarketUrl, PackageName and AdID use the
 * Android fields, and NewsUrl and PaymentUrl pick the test or live address by a flag.
 */
using Alvario.Languages;
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "upjersconfig", menuName = "Settings/AlvarioConfig")]
public class AlvarioConfig : ScriptableObject
{
    [SerializeField] int gameId = 128;
    [SerializeField] int serverId = 1;
    [SerializeField] string apiKey = "YOUR_API_KEY";
    [SerializeField] string version = "0.1";
    [SerializeField] string adIdAndroid = "YOUR_ANDROID_AD_ID";
    [SerializeField] string adIdIOS = "YOUR_IOS_AD_ID";

    [SerializeField] string conversionKey = "YOUR_CONVERSION_KEY";

    [SerializeField]
    string advertiserID = "YOUR_ADVERTISER_ID";

    [SerializeField] string packageAndroid = "com.alvario.Idlekingdombuilder";
    [SerializeField] string packageIOS = "com.alvario.Idlekingdombuilder";

    [SerializeField]
    string newsUrl = "https://news.example";

    [SerializeField]
    string newsTestUrl = "https://news-test.example";

    [SerializeField]
    string paymentUrl = "https://pay.example/mobile/mobilepay.php";

    [SerializeField]
    string paymentTestUrl = "http://pay-test.example/u_pay/zentral_payment/mobile/mobilepay.php";

    [SerializeField]
    string steamPaymentUrl = "https://pay.example/steam/public/index.php";

    [SerializeField]
    string steamPaymentTestUrl = "https://pay-test.example/u_pay/zentral_payment/steam/public/index.php";

    [SerializeField]
    string ratingUrl = "https://support.example/{0}/app_feedback/{1}";

    [SerializeField]
    string couponSalt = "YOUR_COUPON_SALT";

    public string AdID => adIdAndroid;
    public int GameID => gameId;
    public int ServerID => serverId;
    /// <summary>
    /// Computed on every access: SystemInfo.deviceUniqueIdentifier passes through
    /// MD5Hash.GenerateInt and Math.Abs makes the result non-negative.
    /// </summary>
    public int UserID => Math.Abs(MD5Hash.GenerateInt(SystemInfo.deviceUniqueIdentifier));
    public string ApiKey => apiKey;
    public string Version => version;

    public string MarketUrl
    {
        get
        {
            return MakeMarketUrl(packageAndroid);
        }
    }

    public string MakeMarketUrl(string packageID)
    {
        return string.Format("market://details?id={0}", packageID);
    }

    public string PackageName
    {
        get
        {
            return packageAndroid;
        }
    }

    public string ConversionKey
    {
        get
        {
            return conversionKey;
        }
    }

    public string NewsUrl(bool isTestMode)
    {
        return isTestMode ? newsTestUrl : newsUrl;
    }

    public string PaymentUrl(bool isTestMode)
    {
        return isTestMode ? paymentTestUrl : paymentUrl;
    }

    public string FeedBackUrl
    {
        get
        {
            // {0} in ratingUrl receives the lowercased system language code and {1} the game id,
            // "128" with the default value.
            return string.Format(ratingUrl, LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower(), GameID.ToString());
        }
    }

    public string AdvertiserID
    {
        get { return advertiserID;}
    }

    public string CouponSalt
    {
        get { return couponSalt; }
    }
}
