/*
 * One stored match as returned by the server, including a timestamp string.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class MatchInfoResponse
    {
        public string _id;
        public string timestamp;
        public string winner;
        public string opponentId;
        public string challengerId;
    }
}
