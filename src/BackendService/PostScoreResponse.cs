/*
 * Score submission result: total score, week score, year and week as ints.
 */
using System;

namespace BackendService
{
    [Serializable]
    public class PostScoreResponse : BaseResponse
    {
        public int score;
        public int weekScore;
        public int year;
        public int week;
    }
}
