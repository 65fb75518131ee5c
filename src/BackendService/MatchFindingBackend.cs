/*
 * Issues the opponent-search GET request through the shared RequestHandler and passes the typed
 * response or the error straight to the caller's callbacks.
 */
using System;
using UnityEngine;

namespace BackendService
{
    public class MatchFindingBackend
    {
        private RequestHandler requestHandler = null;

        internal MatchFindingBackend(RequestHandler requestHandler)
        {
            this.requestHandler = requestHandler;
            // A null handler is only logged here, so the problem shows up at the first request.
            if (requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }
        }

        internal void FindOpponent(Action<FindOpponentResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/matchFinding/findOpponent",string.Empty, true, callback, errorCallback);
        }
    }
}
