/*
 * Public facade over match management. It creates a private MatchManagementBackend from the given
 * handler and serializer and forwards listing and saving calls unchanged. Both must be non-null,
 * because the backend only logs a null one.
 */
using System;

namespace BackendService
{
    public class MatchManagementService{

        MatchManagementBackend backend;

        public MatchManagementService(RequestHandler requestHandler, ISerializer serializer){
            this.backend = new MatchManagementBackend(requestHandler, serializer);
        }

        public void GetMatchInfos(Action<GetMatchInfoResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetMatchInfos(callback, errorCallback);
        }

        public void SaveMatch(MatchInfoRequest matchInfo, Action<PostMatchInfoResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.SaveMatchInfo(matchInfo, callback, errorCallback);
        }
    }
}
