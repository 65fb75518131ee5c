/*
 * Maps each ranking operation to one request on the shared RequestHandler. Score submission is a
 * POST to /ranking/score, while score, rank and leaderboard lookups are GETs on /ranking paths,
 * each with a weekly variant. Every call hands the typed response or the RequestError directly to
 * the caller's callbacks.
 */
using System;
using UnityEngine;


namespace BackendService
{

    public class RankingBackend
    {
        private RequestHandler requestHandler = null;

        public RankingBackend(RequestHandler requestHandler)
        {
            this.requestHandler = requestHandler;
            // A null handler is only logged, so the first request would then fail on it.
            if (requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }
        }

        internal void PostScore(int score, Action<PostScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // The score travels as a query string with a null body. For example, a score of 4200
            // yields the parameter string '?score=4200'.
            requestHandler.ExecutePostCall<PostScoreResponse>("/ranking/score", "?score=" + score, null, true, callback, errorCallback);
        }

        internal void GetScore(Action<GetScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/ranking/score", string.Empty, true, callback, errorCallback);
        }

        internal void GetScoreWeek(Action<GetScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/ranking/scoreWeek", string.Empty, true, callback, errorCallback);
        }

        internal void GetRank(Action<GetRankingResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/ranking", string.Empty, true, callback, errorCallback);
        }

        internal void GetRankWeek(Action<GetRankingResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/ranking/week", string.Empty, true, callback, errorCallback);
        }

        internal void GetLeaderboard(int? league, Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // A null league leaves the parameter string empty, and league 2 becomes '?league=2'
            // through the int? string conversion.
            var param = league == null ? string.Empty : "?league=" + league;
            requestHandler.ExecuteGetCall("/ranking/leaderboard", param, true, callback, errorCallback);
        }

        internal void GetLeaderboardWeek(int? league, Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            // Same league handling as GetLeaderboard, aimed at the weekly leaderboard path.
            var param = league == null ? string.Empty : "?league=" + league;
            requestHandler.ExecuteGetCall("/ranking/leaderboardWeek", param, true, callback, errorCallback);
        }
    }
}
