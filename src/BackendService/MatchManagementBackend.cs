/*
 * Sends match-record requests through the shared RequestHandler. A GET on /matchManagement lists
 * records, and a POST on the same path saves one, with the request body produced by the injected
 * ISerializer. Responses and errors go straight to the caller's callbacks.
 */
using System;
using UnityEngine;

namespace BackendService
{
    public class MatchManagementBackend
    {
        private RequestHandler requestHandler = null;
        private ISerializer serializer = null;

        internal MatchManagementBackend(RequestHandler requestHandler, ISerializer serializer)
        {
            this.requestHandler = requestHandler;
            this.serializer = serializer;
            if (requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }
            if (serializer == null)
            {
                Debug.LogError("serializer is null");
            }
        }

        internal void GetMatchInfos(Action<GetMatchInfoResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/matchManagement", string.Empty, true, callback, errorCallback);
        }

        internal void SaveMatchInfo(MatchInfoRequest info, Action<PostMatchInfoResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // The whole request object is serialized, so every public field goes into the POST
            // body, including the inherited success flag.
            string json = serializer.SerializeObject(info);
            requestHandler.ExecutePostCall("/matchManagement", string.Empty, json, true, callback, errorCallback);
        }
    }
}
