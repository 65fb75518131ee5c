/*
 * Account-creation answer: a login response plus a numeric pin.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class CreateAccountResponse : LoginResponse
    {
        public int pin;
    }
}
