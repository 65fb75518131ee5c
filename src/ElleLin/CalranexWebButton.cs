/*
 * Opens the injected WebView's CalraNex page when the button is clicked. The handler added in
 * Start is removed in OnDestroy.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class CalranexWebButton : MonoBehaviour 
	{
		private WebView _webView;

		[SerializeField] private AnimatedButton _button;

		[Inject]
		private void Construct(WebView webView)
		{
			_webView = webView;
		}

		private void Start()
		{
			_button.OnClick += _webView.ShowCalraNex;
		}

		private void OnDestroy()
		{
			_button.OnClick -= _webView.ShowCalraNex;
		}
	}
}
