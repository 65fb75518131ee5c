/*
 * Root of the response payloads; every subclass inherits the success flag.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class BaseResponse
    {
        public bool success;
    }
}
