/*
 * Answer to deleting or banning a user; deleted is nullable, banned not.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class DeleteUserResponse : BaseResponse
    {
        public bool? deleted;
        public string userId;
        public bool banned;
    }
}
