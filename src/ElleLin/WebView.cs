/*
 * Opens one in-app UniWebView at a time for a set of configured pages, each through a public Show
 * method that localizes its serialized string before loading. Opening instantiates the prefab,
 * applies insets for the current orientation, registers a back action and shows the toolbar
 * canvas. Closing, from either the close button or the back action, undoes those steps. Zenject
 * injects the back-action service and the orientation checker, whose change event reapplies insets
 * while a view is open.
 */
using UniWebViewTransition = UniWebViewTransitionEdge;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class WebView : MonoBehaviour
    {
        [SerializeField]
        private UniWebView _webViewPrefab;
        [SerializeField]
        private string urlTerms;
        [SerializeField]
        private string urlPrivacy;
        [SerializeField]
        private string urlSupport;
        [SerializeField]
        private string urlImprint;
        [SerializeField]
        private string urlCalranex;
        [SerializeField]
        private string urlAlvario;
        [SerializeField]
        private bool zoomEnabled;
        [SerializeField]
        private Canvas toolBarCanvas;
        [SerializeField]
        private Button closeButton;
        /// <summary>
        /// The top inset is always topOffset; landscape adds landscapeSideOffset on both sides,
        /// giving 120,120,0,120 in landscape and 120,0,0,0 otherwise with the defaults.
        /// </summary>
        [SerializeField]
        private int topOffset = 120;
        [SerializeField]
        private int landscapeSideOffset = 120;

        private BackActionService _backActionService;
        private OrientationStateChecker orientationStateChecker;
        private Localizer localizer;
        private UniWebView _currentWebView;

        private void Awake()
        {
            // The Localizer is found in the scene at Awake, so one must exist before any Show
            // method runs.
            localizer = FindObjectOfType<Localizer>();
            closeButton.onClick.AddListener(DestroyCurrentWebView);
        }

        private void Start()
        {
            toolBarCanvas.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            closeButton.onClick.RemoveListener(DestroyCurrentWebView);
        }

        [Inject]
        private void Construct(BackActionService backActionService, OrientationStateChecker orientationStateChecker)
        {
            _backActionService = backActionService;
            this.orientationStateChecker = orientationStateChecker;
            orientationStateChecker.OnDeviceOrientationChange += () =>
            {
                // Skipped when no view is open, because the inset update reads _currentWebView.
                if (_currentWebView == null)
                    return;
                adjustInsetByDeviceOrientation();
            };
        }

        private void adjustInsetByDeviceOrientation()
        {
            var sideInset = orientationStateChecker.CurrentOrientation == Orientation.Landscape
                ? landscapeSideOffset
                : 0;
            
            _currentWebView.insets = new UniWebViewEdgeInsets(topOffset,
                sideInset,
                0,
                sideInset);
            Debug.LogError("Adjusting Insets");
        }

        private void showUrl(string url)
        {
            // A request made while a view is open is ignored, not queued.
            if (_currentWebView != null)
                return;
            _currentWebView = Instantiate(_webViewPrefab);
            _currentWebView.url = url;
            _currentWebView.openLinksInExternalBrowser = false;
            _currentWebView.backButtonEnable = false;
            adjustInsetByDeviceOrientation();
            
            // The back key goes through the back-action service, which closes the view; the view's
            // own back button handling was turned off above.
            _backActionService.AddBackAction(DestroyCurrentWebView);

            _currentWebView.Load();
            toolBarCanvas.gameObject.SetActive(true);

            // Shown with no edge transition over 0.4 seconds.
            _currentWebView.Show(true, UniWebViewTransitionEdge.None, 0.4f, null);
        }

        private void DestroyCurrentWebView()
        {
            // The guard makes a second close, such as the button after a back action, a no-op.
            if (_currentWebView == null)
                return;

         
            // Removes the same method group that showUrl registered.
            _backActionService.RemoveBackAction(DestroyCurrentWebView);

            Destroy(_currentWebView.gameObject);
            _currentWebView = null;

            toolBarCanvas.gameObject.SetActive(false);
        }

        public void ShowTerms()
        {
            showUrl(localizer.Localize(urlTerms));
        }

        public void ShowImprint()
        {
            showUrl(localizer.Localize(urlImprint));
        }

        public void ShowPrivacy()
        {
            showUrl(localizer.Localize(urlPrivacy));
        }

        public void ShowSupport()
        {
            showUrl(localizer.Localize(urlSupport));
        }

        public void ShowCalraNex()
        {
            showUrl(localizer.Localize(urlCalranex));
        }
        
        public void ShowAlvario()
        {
            showUrl(localizer.Localize(urlAlvario));
        }
    }
}
