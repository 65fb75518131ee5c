/*
 * Wraps Unity Ads. Awake initializes the SDK with the configured ad id and test flag. Show plays a
 * placement and routes its result to one of three callbacks. The shorter Show overloads fill in
 * the missing callbacks with no-op lambdas and end in the four-argument version.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
    #region Ad Erros
    public static readonly string ERROR_NO_AD_READY = "error_no_ad_ready";
    #endregion

    #region Variables
    [SerializeField] private AlvarioConfig config;

    [Header("Debug")]
    [SerializeField] private bool testMode = false;
    #endregion

    #region MonoBehaviour Functions
    void Awake()
    {
        Advertisement.Initialize(config.AdID, testMode);
    }
    #endregion

    #region Public Functions
    public void Show(string placement, System.Action<string> onFinished, System.Action<string> onSkipped, System.Action<string> onError)
    {
        if (Advertisement.IsReady(placement))
        {
            ShowOptions options = new ShowOptions();
            // The outcome arrives later through this callback. Finished and Skipped go to their
            // own callbacks, and any other result goes to onError; each callback receives the
            // placement name.
            options.resultCallback += (ShowResult result) =>
            {
                switch (result)
                {
                    case ShowResult.Finished:
                        Debug.Log("Ads finished");
                        if (onFinished != null) onFinished(placement);
                        break;
                    case ShowResult.Skipped:
                        Debug.Log("Ads skipped");
                        if (onSkipped != null) onSkipped(placement);
                        break;
                    default:
                    {
                        Debug.Log("Ads onError");
                        if (onError != null) onError(placement);
                        break;
                    }
                }
            };

            Advertisement.Show(placement, options);
        }
        else
        {
            // When the placement isn't ready, nothing is shown and onError gets ERROR_NO_AD_READY
            // instead of the placement name, so handlers can tell the two cases apart.
            if (onError != null) onError.Invoke(ERROR_NO_AD_READY);
        }
    }

    public void Show(string placement, System.Action<string> onFinished, System.Action<string> onSkipped)
    {
        Show(placement, onFinished, onSkipped, (string p) => {});
    }

    public void Show(string placement, System.Action<string> onFinished)
    {
        Show(placement, onFinished, (string p) => {});
    }

    public void Show(string placement)
    {
        Show(placement, (string p) => {});
    }

    #endregion

    #region Properties
    /// <summary>
    /// Checks whether the default placement is ready, not any placement passed to Show.
    /// </summary>
    public bool IsAdsAvailable => Advertisement.IsReady();
    #endregion
}
