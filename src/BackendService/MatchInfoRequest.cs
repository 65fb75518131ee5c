/*
 * Match record sent when saving; because it inherits success, that field is serialized too.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class MatchInfoRequest : BaseResponse
    {
        public string _id;
        public string winner;
        public string opponentId;
        public string challengerId;
    }
}
