/*
 * Leaderboard payloads: GetLeaderboardResponse carries an array of RankEntry rows (rank number,
 * user, image URL and score as text) plus the league and optional year and week.
 */
using System;

namespace BackendService
{
    [Serializable]
    public class RankEntry
    {
        public int nr;
        public string userName;
        public string profileImageURL;
        public string userId;
        public string score;
    }

    [Serializable]
    public class GetLeaderboardResponse : BaseResponse
    {
        public RankEntry[] rankings;
        public int league;
        public System.Nullable<int> year;
        public System.Nullable<int> week;
    }
}
