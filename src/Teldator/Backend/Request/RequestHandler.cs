/*
 * Sends each request as a JSON POST on a coroutine and deserializes the reply into the expected
 * response type. HTTP and network failures go to the error callback as an Error value instead.
 * Serialization in both directions uses the SerializationService on the same GameObject.
 */
using System;
using System.Collections;
using System.Text;
using Teldator.Backend.Response;
using UnityEngine;
using UnityEngine.Networking;

namespace Teldator.Backend.Request
{
    [RequireComponent(typeof(SerializationService))]
    public class RequestHandler : MonoBehaviour
    {
        private SerializationService serializationService;

        public SerializationService SerializationService
        {
            get
            {
                // Fetched on first use; RequireComponent ensures the component exists.
                if (serializationService == null)
                {
                    serializationService = GetComponent<SerializationService>();
                }
                return serializationService;
            }
        }

        public void DoRequest<T>(string url, Request request, Action<T> result, Action<Error> error) where T : Response.Response
        {
            // The coroutine runs on this component, so disabling or destroying its GameObject
            // stops a request in flight before any callback runs.
            StartCoroutine(doRequest(url, request, result, error));
        }

        private IEnumerator doRequest<T>(string url, Request req, Action<T> result, Action<Error> error) where T : Response.Response 
        {
            var json = SerializationService.Serialize(req);
            Debug.Log($"request : {url} => {json}");

            // The string given to Post is not the body that gets sent: the raw upload handler
            // below replaces it with the UTF-8 JSON.
            using (UnityWebRequest request = UnityWebRequest.Post(url, "POST"))
            {
                request.SetRequestHeader("Content-Type", "application/json");  
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));

                yield return request.SendWebRequest();

                // An HTTP error is checked before a network error, and either one ends the
                // coroutine without calling result.
                if (request.isHttpError)
                {
                    Debug.LogError($"request.isHttpError {request.error}");
                    error(Error.HTTPError);
                    yield break;
                }

                if (request.isNetworkError)
                {
                    Debug.LogError($"request.isNetworkError {request.error}");
                    error(Error.NetworkError);
                    yield break;
                }
                
                if(request.isDone)
                {
                    Debug.Log($"request.isDone {request.downloadHandler.text}");
                    result(SerializationService.Deserialize<T>(request.downloadHandler.text));
                    yield break;
                }
            }
        }

        public enum Error
        {
            HTTPError,
            NetworkError
        }
    }
}
