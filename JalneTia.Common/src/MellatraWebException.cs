/*
 * Web exception that carries a reason and optionally the HTTP response; the message-only
 * constructor sets the reason to Unknown.
 */
using System;
using System.Net.Http;

namespace JalneTia
{
    public class MellatraWebException : Exception
    {
        /// <summary>
        /// Fixed at construction, while Response can be attached later.
        /// </summary>
        public WebExceptionReason Reason { get; private set; }

        public HttpResponseMessage Response { get; set; }

        public MellatraWebException(string message) : base(message)
        {
            Reason = WebExceptionReason.Unknown;
        }

        public MellatraWebException(string message, WebExceptionReason reason) : base(message)
        {
            Reason = reason;
        }
    }
}
