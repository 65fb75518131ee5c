/*
 * Payload listing match records as MatchInfoResponse entries, plus the success flag.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class GetMatchInfoResponse : BaseResponse
    {
        
        public MatchInfoResponse[] matchInfos;
    }
}
