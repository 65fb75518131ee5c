/*
 * Sends config requests to the remote service through UnityWebRequest coroutines and reports
 * either the body text or an Error through callbacks. Every request starts two coroutines on this
 * component: one sends the request and handles the response, and the other aborts the request
 * after timeOut seconds. GET requests carry the API key in the URL, while the POST adds it as an
 * apikey header.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Teldator.Backend.Alvario
{
	public class AlvarioBackend : MonoBehaviour
	{
		public enum Error
		{
			HTTPError,
			NetworkError
		}

		[SerializeField]
		private AlvarioConfig alvarioConfig;

		[SerializeField]
		private string setConfigUrl = "http://configservice.example/api/project/config/import/json";

		/// <summary>
		/// Format slots: {0} is the API key, {1} the config name and {2} the version. getMetaUrl
		/// takes the key and the version, and getVersionsUrl takes only the key.
		/// </summary>
		[SerializeField]
		private string getConfigUrl = "http://configservice.example/api/project/{0}/config/{1}/{2}";

		[SerializeField]
		private string getMetaUrl = "http://configservice.example/api/project/get/{0}/config/{1}/meta";

		[SerializeField]
		private string getVersionsUrl = "http://configservice.example/api/project/{0}/versions";

		[SerializeField]
		private float timeOut = 20f;

		public void SetConfig(string version, string data, Action<string> result, Action<Error> error)
		{
			// The form sends the config name, the serialized data encoded as ASCII, and the
			// version string.
			WWWForm wWWForm = new WWWForm();
			wWWForm.AddField("configName", "Config");
			wWWForm.AddField("data", data, Encoding.ASCII);
			wWWForm.AddField("versionNumber", version);
			WWWForm form = wWWForm;
			postRequest(setConfigUrl, form, result, error);
		}

		public void GetConfig(string version, Action<string> result, Action<Error> error)
		{
			getRequest(string.Format(getConfigUrl, alvarioConfig.ApiKey, "Config", version), result, error);
		}

		public void GetMeta(string version, Action<string> result, Action<Error> error)
		{
			getRequest(string.Format(getMetaUrl, alvarioConfig.ApiKey, version), result, error);
		}

		public void GetVersions(Action<string> result, Action<Error> error)
		{
			getRequest(string.Format(getVersionsUrl, alvarioConfig.ApiKey), result, error);
		}

		private void getRequest(string url, Action<string> result, Action<Error> error)
		{
			UnityWebRequest request = UnityWebRequest.Get(url);
			StartCoroutine(getRequestRoutine(request, result, error));
			StartCoroutine(cancelRequestAfterTimeout(request, timeOut));
		}

		private void postRequest(string url, WWWForm form, Action<string> result, Action<Error> error)
		{
			UnityWebRequest request = UnityWebRequest.Post(url, form);
			StartCoroutine(postRequestRoutine(request, result, error));
			StartCoroutine(cancelRequestAfterTimeout(request, timeOut));
		}

		private IEnumerator getRequestRoutine(UnityWebRequest request, Action<string> result, Action<Error> error)
		{
			// The using block disposes of the request once the response has been handled.
			using (request)
			{
				yield return request.SendWebRequest();
				handleResponse(request, result, error);
			}
		}

		private IEnumerator postRequestRoutine(UnityWebRequest request, Action<string> result, Action<Error> error)
		{
			using (request)
			{
				// Sends the body with a known length and without waiting for an Expect:
				// 100-continue reply.
				request.chunkedTransfer = false;
				request.useHttpContinue = false;
				request.SetRequestHeader("apikey", alvarioConfig.ApiKey);
				yield return request.SendWebRequest();
				handleResponse(request, result, error);
			}
		}

		/// <summary>
		/// HTTP errors are checked before network errors, and the body reaches result only when
		/// neither is set. If the request is not done, no callback fires.
		/// </summary>
		private void handleResponse(UnityWebRequest request, Action<string> result, Action<Error> error)
		{
			if (request.isHttpError)
			{
				Debug.LogError("request.isHttpError " + request.error);
				error(Error.HTTPError);
			}
			else if (request.isNetworkError)
			{
				Debug.LogError("request.isNetworkError " + request.error);
				error(Error.NetworkError);
			}
			else if (request.isDone)
			{
				Debug.Log("request.isDone " + request.downloadHandler.text);
				result(request.downloadHandler.text);
			}
		}

		public void OpenMarket()
		{
			Application.OpenURL(alvarioConfig.MarketUrl);
		}

		private IEnumerator cancelRequestAfterTimeout(UnityWebRequest request, float timeout)
		{
			// Runs whether or not the request has already finished; the default wait is 20
			// seconds.
			yield return new WaitForSeconds(timeout);
			request?.Abort();
		}
	}
}
