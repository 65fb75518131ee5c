/*
 * Shows a cross-promotion web page in a UniWebView and turns the page's messages into native
 * actions: closing, reporting installed apps, launching or installing apps, and opening links.
 * When the page asks to install an app, a hashed install record is saved to PlayerPrefs. On close,
 * open, resume and SetGameData, the saved records are reloaded; each app now installed whose hash
 * matches the current user and game is posted to the server to register the install. A successful
 * reply removes the record, notifies the page through JavaScript and raises
 * EventInstallRegistered. SetGameData must run before Open, because the page URL and the hashes
 * are built from its data.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using UnityEngine;

using Alvario.Modules.Core;
using Alvario.Modules.Crosspromotion2;

namespace Alvario.Modules.CrossPromotion2
{
  public class CrossPromotion2Module : MonoBehaviour, ICrossPromotion2Module
  {
    /// <summary>
    /// This is called after a WebView is closed by core logic. 
    /// </summary>
    public event System.Action EventClose;

    /// <summary>
    /// This is called after a WebView is opened by core logic. 
    /// </summary>
    public event System.Action EventOpen;

    /// <summary>
    /// Raised only when the page reports a non-empty page name, after it is parsed into
    /// CrossPromotionPage.
    /// </summary>
    public event System.Action<CrossPromotionPage> EventPageChanged;
    /// <summary>
    /// Carries the target game id of a record whose install the server accepted.
    /// </summary>
    public event System.Action<int> EventInstallRegistered;

    /// <summary>
    /// The current view: null when none is shown, and replaced on each Open.
    /// </summary>
    private UniWebView _webView;
    private GameObject _webViewGameObject;

    //android gets apps installed
    private WhatsUpPlugin _whatsUpPlugin;

    /// <summary>
    /// Set by SetGameData; until then CheckForNewInstalls returns without doing anything.
    /// </summary>
    private Crosspromotion2.CrossPromotionGameData _gameData;

    /// <summary>
    /// In-memory install records; they are overwritten from PlayerPrefs whenever a saved copy
    /// exists.
    /// </summary>
    private CrossPromotionInstalls _installs = new CrossPromotionInstalls();

    #region public

    public void Close()
    {
      // Saved install records are checked before the view is destroyed and EventClose is raised.
      CheckForNewInstalls();
      DestroyWebView();
      if (EventClose != null)
      {
        EventClose();
      }
    }

    private void DestroyWebView()
    {
      // Unity's bool conversion treats destroyed objects as false, so a view that is already gone
      // is skipped.
      if (_webView && _webView.gameObject)
      {
        Destroy(_webView.gameObject);
      }
      // Cleared even when destruction was skipped, so Open and RegisterDelegates see no view.
      _webView = null;
    }

    public void Dispose()
    {
    }

    public void OnGameInitialized()
    {
    }

    public void OnRegister()
    {
      // The plugin is added to this module's GameObject once; CheckForNewInstalls does nothing
      // until it exists.
      if (_whatsUpPlugin == null)
      {
        _whatsUpPlugin = gameObject.AddComponent<WhatsUpPlugin>();
      }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
      Debug.Log("OnApplicationPause");
      // Only on resume, when pauseStatus is false, are installs checked and the view's handlers
      // re-attached.
      if (pauseStatus == false)
      {
        CheckForNewInstalls();
        // after restored installing - WebView can be colorless
        RegisterDelegates();
      }
    }

    public void SetGameData(int userId, int gameId, int customReward = 0)
    {
      // Language, OS and store name are read once here, so a later change needs another call.
      _gameData = new Crosspromotion2.CrossPromotionGameData(userId, gameId, customReward, CrossPromotionStatic.Language, CrossPromotionStatic.OS, CrossPromotionStatic.AppStore.Name);
      CheckForNewInstalls();
    }

    public void Open()
    {
      // Only one view exists at a time; the old one is destroyed first.
      if (_webView != null)
      {
        DestroyWebView();
      }
      GameObject webViewGameObject = new GameObject("UniWebView");
      _webView = webViewGameObject.AddComponent<UniWebView>();
      RegisterDelegates();

      // Only true if you want open link with app store or 
      // a brower out of your app
      _webView.openLinksInExternalBrowser = true;
      // back button not should work
      _webView.backButtonEnable = false;

      _webView.SetUseWideViewPort(true);

      _webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
      // Loads the page into the view that was just shown.
      Start();
      if (EventOpen != null)
      {
        EventOpen();
      }
      CheckForNewInstalls();
    }
    #endregion

    #region private

    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
      // Zero insets make the view fill the screen in every orientation.
      return new UniWebViewEdgeInsets(0, 0, 0, 0);
    }

    /// <summary>
    /// Unity also calls a Start method on a MonoBehaviour when the component starts; with no view
    /// yet, it returns at once.
    /// </summary>
    private void Start()
    {
      if (_webView == null)
      {
        return;
      }
      string urlBase = CrossPromotionStatic.ApiUrl + CrossPromotionStatic.WebViewPath;

      // Needs SetGameData first; the JSON from CrossPromotionGameData is URL-escaped as UTF-8 into
      // the query string.
      string data = _gameData.ToJsonString();
      string dataEscaped = WWW.EscapeURL(data, Encoding.UTF8);
      // The current tick count makes each URL unique, so a cached copy of the page is not reused.
      long nocache = System.DateTime.Now.Ticks;
      _webView.Load(urlBase + "?crossPromoData=" + dataEscaped + "&no-cache=" + nocache);
    }

    private void RegisterDelegates()
    {
      if (_webView == null)
      {
        return;
      }

      // Removing each handler before adding it keeps a single subscription, so repeated calls from
      // OnApplicationPause do not duplicate callbacks.
      _webView.OnReceivedMessage -= OnReceivedMessage;
      _webView.OnReceivedMessage += OnReceivedMessage;
      _webView.OnLoadBegin -= OnLoadBegin;
      _webView.OnLoadBegin += OnLoadBegin;
      _webView.OnLoadComplete -= OnLoadComplete;
      _webView.OnLoadComplete += OnLoadComplete;
      _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
      _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
      _webView.OnEvalJavaScriptFinished -=  OnEvalJavaScriptFinished;
      _webView.OnEvalJavaScriptFinished +=  OnEvalJavaScriptFinished;
      _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
      _webView.OnWebViewShouldClose += OnWebViewShouldClose;
    }

    private void OnLoadBegin(UniWebView webView, string loadingUrl)
    {
      Debug.Log("CrossPromotion2Module.OnLoadBegin loadingUrl:" + loadingUrl);
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
      Debug.Log("CrossPromotion2Module.OnLoadComplete success:" + success + " error:" + errorMessage);
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
      // The page can send the path "undefined", which is ignored rather than parsed.
      if (message.path == "undefined")
      {
        return;
      }

      // Any other path must be a CrossPromotionAction name; Enum.Parse throws on an unknown name.
      CrossPromotionAction action = (CrossPromotionAction)Enum.Parse(typeof(CrossPromotionAction), message.path);
      Debug.Log("OnReceivedMessage " + action.ToString());

      switch (action)
      {
        case CrossPromotionAction.Close:
          Close();
          break;

        case CrossPromotionAction.GetInstalledApps:
          GetInstalledApps(message.args["data"]);
          break;

        case CrossPromotionAction.LaunchApp:
          LaunchApp(message.args["packageName"], WWW.UnEscapeURL(message.args["url"]));
          break;

        case CrossPromotionAction.InstallApp:
          // targetGameId must be an integer string; int.Parse throws otherwise.
          InstallApp(int.Parse(message.args["targetGameId"]), message.args["packageName"], WWW.UnEscapeURL(message.args["url"]));
          break;

        case CrossPromotionAction.InstallRegistered:
          // A record built from the page's arguments, with no hash, is passed on so that the page
          // and listeners are notified.
          InstallRegistered(new CrossPromotionInstallData()
          {
            GameId = int.Parse(message.args["targetGameId"]),
            Hash = null,
            PackageName = message.args["packageName"]
          });
          break;

        case CrossPromotionAction.NavigateToURL:
          NavigateToURL(WWW.UnEscapeURL(message.args["url"]));
          break;

        case CrossPromotionAction.Log:
          Debug.Log("CrossPromotionAction.Log : " + message.args["message"]);
          break;

        case CrossPromotionAction.PageChanged:
          if (EventPageChanged != null && string.IsNullOrEmpty(message.args["page"]) == false)
          {
            CrossPromotionPage page = (CrossPromotionPage)Enum.Parse(typeof(CrossPromotionPage), message.args["page"]);
            EventPageChanged(page);
          }
          break;

        default:
          break;
      }
    }

    private bool OnWebViewShouldClose(UniWebView webview)
    {
      // User close crosspromotion page before installing game
      DestroyWebView();
      // Returning true lets the view close; the view is destroyed here without raising EventClose.
      return true;
    }

    private void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
      Debug.Log("CrossPromotion2Module.OnEvalJavaScriptFinished result: " + result);
    }

    private void InstallRegistered(CrossPromotionInstallData installData)
    {
      // Filters out the registered record by reference comparison, then saves the remaining list.
      _installs.CrossPromotionInstallData = _installs.CrossPromotionInstallData.Where(id => id != installData).ToArray();
      SavePlayerPrefsData();

      if (_webView)
      {
        // The game id is quoted inside the JavaScript call, e.g. onInstallRegistered('42').
        string javascript = "onInstallRegistered('" + installData.GameId + "')";
        _webView.EvaluatingJavaScript(javascript);
      }

      if (EventInstallRegistered != null)
      {
        EventInstallRegistered(installData.GameId);
      }
    }

    private void LaunchApp(string packageName, string url)
    {
      // An installed app is opened directly; otherwise the given url is opened instead.
      if (_whatsUpPlugin.IsAppInstalled(packageName))
      {
        _whatsUpPlugin.LaunchApp(packageName);
      }
      else
      {
        NavigateToURL(url);
      }
    }

    private void InstallApp(int targetGameId, string packageName, string url)
    {
      string secret = CrossPromotionStatic.Secret;
      // The ids are joined without separators: user 12, game 3 and target 45 give "12345",
      // followed by the secret, before hashing.
      string input = _gameData.UserId.ToString() + _gameData.GameId.ToString() + targetGameId.ToString() + secret;
      string hash = CrossPromotionStatic.CalculateHash(input);
      var installData = new CrossPromotionInstallData()
      {
        GameId = targetGameId,
        Hash = hash,
        PackageName = packageName
      };
      var listInstalls = _installs.CrossPromotionInstallData.ToList();
      if (!listInstalls.Contains(installData))
      {
        listInstalls.Add(installData);
      }
      _installs.CrossPromotionInstallData = listInstalls.ToArray();

      // The record is saved before the url is opened, so it is already stored when the app leaves
      // the foreground.
      SavePlayerPrefsData();

      NavigateToURL(url);
    }

    private void SavePlayerPrefsData()
    {
      string json = JsonUtility.ToJson(_installs);
      PlayerPrefs.SetString(CrossPromotionStatic.PlayerPrefsKey, json);
      PlayerPrefs.Save();
    }

    private void LoadPlayerPrefsData()
    {
      string json = PlayerPrefs.GetString(CrossPromotionStatic.PlayerPrefsKey);
      // Replaces the in-memory records entirely with the saved copy.
      _installs = JsonUtility.FromJson<CrossPromotionInstalls>(json);
    }

    private void NavigateToURL(string url)
    {
      Application.OpenURL(url);
    }

    private void GetInstalledApps(string data)
    {
      // The page sends comma-separated package names; the reply lists only the installed ones, in
      // the same order.
      string[] packageNames = data.Split(',');
      string installedApps = string.Empty;
      foreach (var packageName in packageNames)
      {
        bool isInstalled = _whatsUpPlugin.IsAppInstalled(packageName);

        if (isInstalled)
        {
          installedApps = installedApps + packageName + ",";
        }
      }

      // Drops the trailing comma, so "a,b," becomes "a,b"; when nothing is installed, an empty
      // string is sent.
      if (!string.IsNullOrEmpty(installedApps))
      {
        installedApps = installedApps.Substring(0, installedApps.LastIndexOf(","));
      }

      string javascript = "setInstalledApps('" + installedApps + "')";
      _webView.EvaluatingJavaScript(javascript);
    }

    private void CheckForNewInstalls()
    {
      // Needs both the plugin from OnRegister and the data from SetGameData.
      if (_whatsUpPlugin == null || _gameData == null)
      {
        return;
      }

      if (PlayerPrefs.HasKey(CrossPromotionStatic.PlayerPrefsKey))
      {
        LoadPlayerPrefsData();
      }
      foreach (var installData in _installs.CrossPromotionInstallData)
      {
        bool isInstalled = _whatsUpPlugin.IsAppInstalled(installData.PackageName);
        if (!isInstalled)
        {
          continue;
        }
        string secret = CrossPromotionStatic.Secret;
        string input = _gameData.UserId.ToString() + _gameData.GameId.ToString() + installData.GameId.ToString() + secret;
        string hash = CrossPromotionStatic.CalculateHash(input);
        // A record registers only when its hash matches one recomputed for the current user and
        // game, so records saved under other ids are skipped.
        if (installData.Hash == hash)
        {
          // Each matching record gets its own request coroutine.
          StartCoroutine(RegisterInstall(installData));
        }
      }
    }

    private IEnumerator RegisterInstall(CrossPromotionInstallData installData)
    {
      WWWForm form = new WWWForm();
      form.AddField("mode", "registerinstall");
      form.AddField("userId", _gameData.UserId);
      form.AddField("gameId", _gameData.GameId);
      form.AddField("targetId", installData.GameId);
      form.AddField("lang", _gameData.Lang);
      form.AddField("hash", installData.Hash);

      WWW postRequest = new WWW(CrossPromotionStatic.ApiUrl + CrossPromotionStatic.ApiController, form);

      // Resumes once the request has finished.
      yield return postRequest;

      // Only these two exact response bodies count as success; any other reply leaves the record
      // saved for a later check.
      bool success = postRequest.text == "{\"status\":\"OK\"}" || postRequest.text == "{\"status\":\"ALREADY_INSTALLED\"}";

      if (success)
      {
        InstallRegistered(installData);
      }
    }
    #endregion
  }
}
