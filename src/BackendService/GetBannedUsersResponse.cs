/*
 * List of banned users as the server returns it.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class GetBannedUsersResponse : BaseResponse
    {
        public BannedUserResponse[] bannedUsers;
    }
}
