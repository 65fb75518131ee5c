/*
 * Runs a rewarded-ad popup. On Awake it initialises Unity Ads, loads localized texts from a JSON
 * resource, fills the popup's labels and wires up its buttons. The yes button asks Unity Ads to
 * show a rewarded video and logs how it ended, while the close and no buttons destroy the popup.
 * Children are found by GameObject name, so the prefab's labels and buttons must keep exactly
 * those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LorbeTorHandler : MonoBehaviour
{
    /// <summary>
    /// Newtonsoft fills these fields from JSON keys that match their names.
    /// </summary>
    class LanguageEntry
    {
        public string Langcode;
        public string Question;
        public string Yes;
        public string No;
        public string Note;
        public string Part1;
        public string Part2;
    }

    #region Variables
    private static string gameId = "YOUR_UNITY_ADS_GAME_ID";
    private static int distributionAmount = 1;
    private static string distributionCurrency = "Coin";
    private const string rewardedPlacementId = "rewardedVideo";
    /// <summary>
    /// Maps the system language to the code that is compared with each entry's Langcode. Unknown
    /// maps to EN.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> supportedLanguages = new Dictionary<SystemLanguage, string>()
    {
        { SystemLanguage.Bulgarian, "BG" },
        { SystemLanguage.Czech, "CS" },
        { SystemLanguage.Danish, "DK" },
        { SystemLanguage.German, "DE" },
        { SystemLanguage.Greek, "GR" },
        { SystemLanguage.English, "EN" },
        { SystemLanguage.Spanish, "ES" },
        { SystemLanguage.French, "FR" },
        { SystemLanguage.SerboCroatian, "HR" },
        { SystemLanguage.Hungarian, "HU" },
        { SystemLanguage.Italian, "IT" },
        { SystemLanguage.Dutch, "NL" },
        { SystemLanguage.Polish, "PL" },
        { SystemLanguage.Romanian, "RO" },
        { SystemLanguage.Russian, "RU" },
        { SystemLanguage.Swedish, "SE" },
        { SystemLanguage.Unknown, "EN" },
    };
    private static List<LanguageEntry> languageRepository = new List<LanguageEntry>();
    private LanguageEntry current;
    #endregion


    #region LifeCycle Methods
    private void Awake()
    {
        // Setup must run before SetInteractables only for the labels. Both depend on the popup's
        // children already existing under this object.
        Initialize();
        Setup();
        SetInteractables();
    }
    #endregion

    #region Private Methods
    private void Initialize()
    {
        Advertisement.Initialize(gameId);
    }

    private void SetInteractables()
    {
        GetComponentsInChildren<Button>().Where(b => b.name == "btn_Close").FirstOrDefault().onClick.AddListener(Close);
        GetComponentsInChildren<Button>().Where(b => b.name == "btn_No").FirstOrDefault().onClick.AddListener(Close);
        GetComponentsInChildren<Button>().Where(b => b.name == "btn_Yes").FirstOrDefault().onClick.AddListener(ShowRewardedAd);

    }

    private void Setup()
    {
        GetSystemLanguage();

        string question = current.Question;
        // With amount 1 and currency Coin, a question such as "Watch for [AMOUNT] [CURRENCY]?"
        // becomes "Watch for 1 Coin?".
        question = question.Replace("[AMOUNT]", distributionAmount.ToString());
        question = question.Replace("[CURRENCY]", distributionCurrency);
        GetComponentsInChildren<Text>().Where(o => o.name == "txt_Question").FirstOrDefault().text = question;
        GetComponentsInChildren<Text>().Where(o => o.name == "txt_yes").FirstOrDefault().text = current.Yes;
        GetComponentsInChildren<Text>().Where(o => o.name == "txt_NoteHint").FirstOrDefault().text = current.Note;
        // The two note parts are joined with a carriage return, a space and a newline.
        GetComponentsInChildren<Text>().Where(o => o.name == "txt_Note").FirstOrDefault().text = current.Part1 + "\r \n" + current.Part2;
    }

    public static string GetLanguageCode(SystemLanguage language)
    {
        // Languages absent from the dictionary, such as Japanese, fall back to EN, the same as
        // Unknown.
        return supportedLanguages.ContainsKey(language) ? supportedLanguages[language] : "EN";
    }

    private void GetSystemLanguage()
    {
        string jsonContent = Resources.Load<TextAsset>("LorbeTors/language").text;

        // The resource must be a top-level JSON array. Each element is cast to JObject, so a
        // non-object element throws.
        JArray array = JArray.Parse(jsonContent);

        foreach (JObject item in array)
        {
            languageRepository.Add(item.ToObject<LanguageEntry>());
        }

        string lang = GetLanguageCode(Application.systemLanguage);

        // Takes the first entry whose Langcode matches exactly, so a German system language
        // selects the entry with DE.
        current = languageRepository.Where(le => le.Langcode == lang).FirstOrDefault();
    }

    public void ShowRewardedAd()
    {
        // When no ad is ready for the placement, the method only logs and nothing is shown.
        if (!Advertisement.IsReady(rewardedPlacementId))
        {
            Debug.Log(string.Format("[LorbeTorHandler: Ads not ready for placement '{0}']", rewardedPlacementId));
            return;
        }

        // Unity Ads calls HandleShowResult with the outcome once showing ends.
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show(rewardedPlacementId, options);
    }

    private void HandleShowResult(ShowResult result)
    {
        // Each outcome is only logged, and Failed is logged as an error.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("[LorbeTorHandler: The ad was successfully shown.]");
                break;
            case ShowResult.Skipped:
                Debug.Log("[LorbeTorHandler: The ad was skipped before reaching the end.]");
                break;
            case ShowResult.Failed:
                Debug.LogError("[LorbeTorHandler: The ad failed to be shown.]");
                break;
        }
    }

    private void Close()
    {
        // Destroying the popup's GameObject also removes its child buttons and labels.
        Destroy(gameObject);
    }
    #endregion
}
