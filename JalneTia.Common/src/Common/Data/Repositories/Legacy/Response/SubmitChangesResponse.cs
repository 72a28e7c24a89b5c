/*
 * Carries a submit's success flag and, optionally, the web failure reason.
 */
namespace JalneTia.Common.Data.Repositories.Legacy.Response;

public class SubmitChangesResponse
{
    public bool Success { get; set; }
    public WebExceptionReason? ExceptionReason { get; set; }
}
