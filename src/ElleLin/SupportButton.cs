/*
 * Opens the support view through the injected WebView whenever the serialized button is clicked.
 * It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class SupportButton : MonoBehaviour
    {
        [SerializeField]
        private AnimatedButton _button;

        private WebView _webView;
        
        [Inject]
        private void Construct(WebView webView) 
        {
            _webView = webView;
        }

        private void Start() 
        => _button.OnClick += openSupport;

        private void OnDestroy() 
        => _button.OnClick -= openSupport;

        /// <summary>
        /// Editor reset wires the AnimatedButton on the same GameObject.
        /// </summary>
        private void Reset() 
        => _button = GetComponent<AnimatedButton>();

        private void openSupport()
        => _webView.ShowSupport();
    }
}
