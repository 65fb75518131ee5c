/*
 * Payload for the opponent search: the matched player's id, name and image URL.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class FindOpponentResponse : BaseResponse
    {
        public string opponentId;
        public string name;
        public string profileImageURL;
    }
}
