/*
 * Answer to a token refresh, carrying the token AuthService then stores.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class RefreshTokenResponse : BaseResponse
    {
        public string token;
    }
}
