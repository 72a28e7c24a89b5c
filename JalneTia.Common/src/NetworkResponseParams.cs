/*
 * Holds a request's JSON response and the reason for a web failure, if any.
 */
namespace JalneTia
{
    public class NetworkResponseParams
    {
        public string ResponseJson { get; set; }
        public WebExceptionReason? WebExceptionReason { get; set; }
    }
}
