// Unity Ads stand-in (UnityEngine.Advertisements): an ad "plays" and reports ShowResult.Finished on a later frame.
using System;
using PlatformStandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// Every placement is ready once initialized. Show plays the ad and reports Finished on a later
    /// frame of the engine loop; before Initialize it reports Failed.
    /// </summary>
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            Initialize(gameId, false);
        }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var callback = showOptions != null ? showOptions.resultCallback : null;
            var result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            FrameRunner.Later(() =>
            {
                if (callback != null)
                    callback(result);
            });
        }
    }
}
