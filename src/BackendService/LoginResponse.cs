/*
 * Login payload: the issued token and an integer pin.
 */
using System;

namespace BackendService
{
    [Serializable]
    public class LoginResponse : BaseResponse
    {
        public string token;
        public int pin;
    }
}
