/*
 * Public facade for scores, ranks and leaderboards over a RankingBackend it creates itself. Each
 * method forwards to the matching backend call unchanged, except the leaderboard methods, which
 * choose the league argument: the plain ones pass null and the League ones pass the given number.
 */
using System;

namespace BackendService
{
    public class RankingService
    {
        private RankingBackend backend;

        public RankingService(RequestHandler requestHandler)
        {
            backend = new RankingBackend(requestHandler);
        }

        public void PostScore(int score, Action<PostScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.PostScore(score, callback, errorCallback);
        }

        public void GetScore(Action<GetScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetScore(callback, errorCallback);
        }

        public void GetScoreWeek(Action<GetScoreResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetScoreWeek(callback, errorCallback);
        }
        public void GetRank(Action<GetRankingResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetRank(callback, errorCallback);
        }

        public void GetRankWeek(Action<GetRankingResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetRankWeek(callback, errorCallback);
        }

        /// <summary>
        /// Passes a null league, so the request carries no league parameter.
        /// </summary>
        public void GetLeaderboard(Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetLeaderboard(null, callback, errorCallback);
        }

        /// <summary>
        /// The int widens to int?, so league 2 requests /ranking/leaderboard with '?league=2'.
        /// </summary>
        public void GetLeaderboardLeague(int league, Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetLeaderboard(league, callback, errorCallback);
        }

        /// <summary>
        /// Weekly counterpart of GetLeaderboardLeague, targeting /ranking/leaderboardWeek.
        /// </summary>
        public void GetLeaderboardLeagueWeek(int league, Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetLeaderboardWeek(league, callback, errorCallback);
        }

        /// <summary>
        /// Weekly leaderboard with no league parameter.
        /// </summary>
        public void GetLeaderboardWeek(Action<GetLeaderboardResponse> callback, Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetLeaderboardWeek(null, callback, errorCallback);
        }
    }
}
