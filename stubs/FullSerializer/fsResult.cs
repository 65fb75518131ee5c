// FullSerializer replacement: the outcome of a serialize or deserialize call.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        private bool _failed;
        private string _message;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message)
        {
            return new fsResult { _failed = true, _message = message };
        }

        public bool Succeeded
        {
            get { return !_failed; }
        }

        public bool Failed
        {
            get { return _failed; }
        }

        /// <summary>Throws with the failure's message when the call failed.</summary>
        public fsResult AssertSuccess()
        {
            if (_failed)
            {
                throw new Exception(_message);
            }
            return this;
        }

        /// <summary>As AssertSuccess: this serializer reports no warnings, only failures.</summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            return AssertSuccess();
        }
    }
}
