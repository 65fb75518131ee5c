/*
 * Fetches news items from a partner web API when the object wakes and shows them one at a time in
 * a portrait or landscape item prefab placed under this canvas. Awake first checks the
 * once-per-day suppression flag and the screen orientation, then sizes the CanvasScaler and starts
 * the download coroutine. A network error, an empty reply or the user closing the item destroys
 * the whole object, including the item. showItem rebinds the item's next, previous, link and close
 * callbacks on each call, capturing the index, so paging walks the fetched array.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Alvario.Modules.NewsModule
{
    public class News : MonoBehaviour
    {
        [SerializeField] private AlvarioConfig config;

        [SerializeField] private UINewsItem prefabPortrait;
        [SerializeField] private UINewsItem prefabLandscape;
        [Header("Debug")]
        [SerializeField] private bool testMode;
        /// <summary>
        /// Filled from the server reply; it is serialized under Debug so the fetched list can be
        /// inspected.
        /// </summary>
        [SerializeField] private NewsItem[] items;

        /// <summary>
        /// Appended to config.NewsUrl; the placeholders take the game ID, the language code and the
        /// request hash, in that order.
        /// </summary>
        private const string urlSuffix =
            "/up_partner/public/index.php?module=API&controller=GameNews&action=getNews&game={0}&language={1}&hash={2}";

        private const string secret = "YOUR_NEWS_SECRET";

        private void Awake()
        {
            // Skips the news when it was dismissed today, or when the orientation is neither
            // landscape nor portrait, for example face up or unknown.
            if (shouldNotShowAgain || (!isLandscape && !isPortrait))
            {
                Destroy(gameObject);
                return;
            }
            
            var scaler = GetComponent<CanvasScaler>();
            scaler.referenceResolution = canvasRefResolution;
            // In landscape the scaler matches the reference width (0), and in portrait it matches
            // the reference height (1).
            scaler.matchWidthOrHeight = isLandscape ? 0 : 1;
            
            StartCoroutine(showNews());
        }

        private System.Collections.IEnumerator showNews()
        {
            var language = Application.systemLanguage == SystemLanguage.German ? "de" : "en";
            // The hash covers the constant, game ID and language joined together, so a change to
            // any of them changes it.
            var hash = MD5Hash.GenerateString(secret + config.GameID + language);
            
            var uri = new Uri(config.NewsUrl(testMode) + string.Format(urlSuffix, config.GameID, language, hash));
            
            Debug.Log(GetType() + " - " + uri);
            
            using (var www = UnityWebRequest.Get(uri.ToString()))
            {
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(GetType() + " - Error : " + www.error + " from " + uri);
                    Destroy(gameObject);
                    yield break;
                }

                var response = www.downloadHandler.text;
                Debug.Log(GetType() + " - Response : " + response);

                // The reply must be a JSON array whose keys map onto the NewsItem fields.
                items = JsonConvert.DeserializeObject<NewsItem[]>(response);

                if (items == null || items.Length == 0)
                {
                    Debug.Log(GetType() + " - No news items");
                    Destroy(gameObject);
                    yield break;
                }
            }

            // Orientation is read again here, after the download, to choose the prefab.
            var instance = Instantiate(isLandscape ? prefabLandscape : prefabPortrait);
            instance.transform.SetParent(transform, false);

            showItem(0, instance);
        }

        void showItem(int i, UINewsItem instance)
        {
            // Out-of-range indices are ignored, so next on the last item or previous on the first
            // leaves the current item shown.
            if (i < 0 || i > items.Length - 1) return;
            var item = items[i];
            instance.SetNewsItem(item);
            instance.SetNextAction(delegate { showItem(i + 1, instance); });
            instance.SetPreviousAction(delegate { showItem(i - 1, instance); });
            instance.SetUrlAction(() => { Application.OpenURL(item.Url); });
            instance.SetCloseAction(() =>
            {
                // Stores the item's own don't-show-again choice before the object is destroyed.
                shouldNotShowAgain = instance.ShouldNotShowAgain;                
                Destroy(gameObject);
            });
  
        }

        bool shouldNotShowAgain
        {
            get
            {
                // Test mode always shows the news.
                if (testMode) return false;
                // The date is stored as text and parsed back, and it only suppresses the news
                // while it equals today's date from TimeSyncService, so the news shows again the
                // next day.
                return PlayerPrefs.HasKey("news_dontshowagain") &&
                       DateTime.Parse(PlayerPrefs.GetString("news_dontshowagain"))
                           .Equals(TimeSyncService.Instance.Now.Date);
            }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetString("news_dontshowagain", TimeSyncService.Instance.Now.Date.ToString());
                }
                else
                {
                    PlayerPrefs.DeleteKey("news_dontshowagain");
                }

                PlayerPrefs.Save();
            }
        }

        bool isLandscape { get { return Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight; } }
        bool isPortrait { get { return Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown; } }
        [SerializeField] private Vector2 canvasRefResolution = new Vector2(768f, 1024f);
    }
}
