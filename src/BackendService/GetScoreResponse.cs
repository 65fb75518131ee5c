/*
 * Payloads for a player's own standing: GetRankingResponse carries rank, score and league,
 * GetScoreResponse only the score; the numbers are nullable, so a value absent from the JSON stays
 * null rather than becoming zero.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class GetRankingResponse : BaseResponse
    {
        public System.Nullable<int> ranking;
        public System.Nullable<int> score;
        public System.Nullable<int> league;
        public string userId;
        public System.Nullable<int> year;
        public System.Nullable<int> week;
    }

    [Serializable]
    public class GetScoreResponse : BaseResponse
    {
        public System.Nullable<int> score;
        public string userId;
        public System.Nullable<int> year;
        public System.Nullable<int> week;
    }
}
