namespace Alvario.Helper
{
    using UnityEngine;

    /// <summary>
    /// The operating system and store of the running build, as the cross-promotion reports them.
    /// The OS names are those the coupon service is sent.
    /// </summary>
    public static class OsAndStoreHelper
    {
        private static readonly AppStoreObject GooglePlay = new AppStoreObject("googleplay");
        private static readonly AppStoreObject AppleAppStore = new AppStoreObject("appstore");
        private static readonly AppStoreObject Steam = new AppStoreObject("steam");
        private static readonly AppStoreObject NoStore = new AppStoreObject("none");

        public static string OS
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return "android";
                    case RuntimePlatform.IPhonePlayer:
                        return "ios";
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return "windows";
                    default:
                        return "unknown";
                }
            }
        }

        /// <summary>
        /// Android builds sell through Google Play (the Shop sets that store), iOS through the App
        /// Store and Windows builds through Steam; other platforms have no store.
        /// </summary>
        public static AppStoreObject AppStore
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return GooglePlay;
                    case RuntimePlatform.IPhonePlayer:
                        return AppleAppStore;
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return Steam;
                    default:
                        return NoStore;
                }
            }
        }
    }
}
