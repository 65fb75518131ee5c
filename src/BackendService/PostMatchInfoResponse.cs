/*
 * Save result: a single MatchInfoResponse record plus the success flag.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class PostMatchInfoResponse : BaseResponse
    {
        public MatchInfoResponse matchInfo;
    }
}
