/*
 * Failure payload that adds an error text to the inherited success flag.
 */
using System;
namespace BackendService
{
    [Serializable]
    public class ErrorResponse : BaseResponse
    {
        public string error;
    }
}
