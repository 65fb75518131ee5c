// UniWebView stand-in: a web view that loads its page through UnityWebRequest and passes the page's uniwebview:// messages on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right
}

public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

/// <summary>A "scheme://path?key=value&amp;..." link, with its path and arguments unescaped.</summary>
public struct UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        args = new Dictionary<string, string>();
        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        scheme = schemeEnd >= 0 ? rawMessage.Substring(0, schemeEnd) : string.Empty;
        string rest = schemeEnd >= 0 ? rawMessage.Substring(schemeEnd + 3) : rawMessage;
        int question = rest.IndexOf('?');
        path = WWW.UnEscapeURL((question >= 0 ? rest.Substring(0, question) : rest).TrimEnd('/'));
        if (question < 0)
            return;
        foreach (var pair in rest.Substring(question + 1).Split('&'))
        {
            if (pair.Length == 0)
                continue;
            int eq = pair.IndexOf('=');
            string key = WWW.UnEscapeURL(eq >= 0 ? pair.Substring(0, eq) : pair);
            args[key] = eq >= 0 ? WWW.UnEscapeURL(pair.Substring(eq + 1)) : string.Empty;
        }
    }

    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }
}

/// <summary>
/// Nothing is drawn. Load fetches url with UnityWebRequest on the frame loop (OnLoadBegin, then
/// OnLoadComplete), keeps the page text and the uniwebview:// links found in it (PageMessages).
/// For the host and tests: SimulateMessage(url) is a tap on a link (a uniwebview:// link raises
/// OnReceivedMessage; another one opens outside or loads here, as openLinksInExternalBrowser says),
/// SimulateCloseRequest() the close button (asks OnWebViewShouldClose, then destroys the view).
/// </summary>
public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    static readonly Regex MessageLink = new Regex("uniwebview://[^\"'\\s<>]+");

    public string url;

    Coroutine _loading;

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    /// <summary>
    /// The value is only stored and nothing reads it; in UniWebView it decides whether the Android
    /// back button closes the view.
    /// </summary>
    public bool backButtonEnable { get; set; }

    public bool openLinksInExternalBrowser { get; set; }

    public UniWebViewEdgeInsets insets { get; set; } = new UniWebViewEdgeInsets(0, 0, 0, 0);

    public bool Visible { get; private set; }

    public string PageText { get; private set; }

    public List<string> PageMessages { get; private set; } = new List<string>();

    public List<string> EvaluatedScripts { get; private set; } = new List<string>();

    /// <summary>
    /// The empty body does nothing, while UniWebView uses this call to set the wide viewport mode
    /// of the Android web view.
    /// </summary>
    public void SetUseWideViewPort(bool use)
    {
    }

    public void Load()
    {
        Load(url);
    }

    public void Load(string aUrl)
    {
        url = aUrl;
        if (_loading != null)
            StopCoroutine(_loading);
        if (OnLoadBegin != null)
            OnLoadBegin(this, aUrl);
        _loading = StartCoroutine(loadPage(aUrl));
    }

    IEnumerator loadPage(string pageUrl)
    {
        using (var request = UnityWebRequest.Get(pageUrl))
        {
            yield return request.SendWebRequest();
            _loading = null;
            bool success = !request.isNetworkError && !request.isHttpError;
            PageText = request.downloadHandler.text;
            PageMessages = new List<string>();
            foreach (Match link in MessageLink.Matches(PageText))
                PageMessages.Add(WebUtility.HtmlDecode(link.Value));
            if (OnLoadComplete != null)
                OnLoadComplete(this, success, request.error);
        }
    }

    /// <summary>
    /// Only insets and Visible change. fade, direction and duration are ignored, and finishAction
    /// runs at once, where UniWebView calls it after the transition has finished.
    /// </summary>
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        if (InsetsForScreenOreitation != null)
            insets = InsetsForScreenOreitation(this, Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait);
        Visible = true;
        if (finishAction != null)
            finishAction();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        Visible = false;
        if (finishAction != null)
            finishAction();
    }

    /// <summary>No script runs here: the script is kept and an empty result reported.</summary>
    public void EvaluatingJavaScript(string javaScript)
    {
        EvaluatedScripts.Add(javaScript);
        if (OnEvalJavaScriptFinished != null)
            OnEvalJavaScriptFinished(this, string.Empty);
    }

    public void SimulateMessage(string link)
    {
        var message = new UniWebViewMessage(link);
        if (message.scheme == "uniwebview")
        {
            if (OnReceivedMessage != null)
                OnReceivedMessage(this, message);
        }
        else if (openLinksInExternalBrowser)
            Application.OpenURL(link);
        else
            Load(link);
    }

    public void SimulateCloseRequest()
    {
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
        {
            Visible = false;
            Destroy(gameObject);
        }
    }
}
