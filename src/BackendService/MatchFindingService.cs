/*
 * Public entry point for opponent search. It builds its own MatchFindingBackend from the given
 * handler and forwards calls unchanged, because the backend's methods are internal.
 */
using System;

namespace BackendService
{
    public class MatchFindingService
    {
        private MatchFindingBackend backend;

        public MatchFindingService(RequestHandler requestHandler)
        {
            this.backend = new MatchFindingBackend(requestHandler);
        }

        public void FindOpponent(Action<FindOpponentResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.FindOpponent(callback, errorCallback);
        }
    }
}
