/*
 * Wraps the chat REST endpoints. Each method passes a fixed path to the RequestHandler's GET, POST
 * or DELETE helper and hands the caller's success and error callbacks straight through, so results
 * arrive asynchronously rather than as return values. Request bodies are first turned into JSON
 * with the injected ISerializer.
 */
using UnityEngine;

namespace BackendService
{
    public class ChatBackend
    {
        private RequestHandler requestHandler;

        private ISerializer serializer;

        /// <summary>
        /// Both dependencies are stored before they are checked, and a null one only logs an error.
        /// Construction still succeeds, and the first call that uses the missing dependency fails
        /// instead.
        /// </summary>
        internal ChatBackend(RequestHandler requestHandler, ISerializer serializer)
        {
            this.requestHandler = requestHandler;
            this.serializer = serializer;

            if(requestHandler == null)
                Debug.LogError("requestHandler not set");
            if(serializer == null)
                Debug.LogError("serializer is null");
        }

        /// <summary>
        /// Authenticated GET of the single chat server record that ChatService uses to build its
        /// socket address.
        /// </summary>
        internal void GetChatInfo(System.Action<GetChatInfoResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall<GetChatInfoResponse>(
                    path: "/chatInfo",
                    pathParams: string.Empty,
                    authendicatedCall: true,
                    callback: callback,
                    errorCallback: errorCallback
                );  
        }

        /// <summary>
        /// The locale is appended to the query without encoding, so "de" gives the path
        /// "/chatInfo/locales" with pathParams "?locale=de". This is the only call here made
        /// without authentication.
        /// </summary>
        internal void GetChatInfos(string locale, System.Action<GetChatInfosResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall<GetChatInfosResponse>(
                    path: "/chatInfo/locales",
                    pathParams: "?locale=" + locale,
                    authendicatedCall: false,
                    callback: callback,
                    errorCallback: errorCallback
                );  
        }

        /// <summary>
        /// The chat info is sent as a JSON body on a DELETE request, and the response reports a
        /// deleted count.
        /// </summary>
        internal void DeleteChatInfo(ChatInfoTo chatInfo, System.Action<DeleteChatInfoResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            string jsonUserProfile = serializer.SerializeObject(chatInfo);

            requestHandler.ExecuteDeleteCall<DeleteChatInfoResponse>(
                        path: "/chatInfo",
                        pathParams: string.Empty,
                        dataJsonStr: jsonUserProfile,
                        authendicatedCall: true,
                        callback: callback,
                        errorCallback: errorCallback
            );
        }

        /// <summary>
        /// Posts the chat info and reuses GetChatInfoResponse for the reply, so the callback
        /// receives a single ChatInfoTo.
        /// </summary>
        internal void PostChatInfo(ChatInfoTo chatInfo, System.Action<GetChatInfoResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            string jsonUserProfile = serializer.SerializeObject(chatInfo);

            requestHandler.ExecutePostCall<GetChatInfoResponse>(
                        path: "/chatInfo",
                        pathParams: string.Empty,
                        dataJsonStr: jsonUserProfile,
                        authendicatedCall: true,
                        callback: callback,
                        errorCallback: errorCallback
            );
        }

    } 
}
