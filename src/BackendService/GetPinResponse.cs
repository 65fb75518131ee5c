/*
 * Answer carrying the user's numeric pin from the pin request.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class GetPinResponse : BaseResponse
    {
        public int pin;
    }
}
