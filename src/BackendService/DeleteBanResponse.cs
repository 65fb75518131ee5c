/*
 * Answer to lifting a ban, with the count of removed entries.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class DeleteBanResponse : BaseResponse
    {
        public int deletedEntries;

    }
}
