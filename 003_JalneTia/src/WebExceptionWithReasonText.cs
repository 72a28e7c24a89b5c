namespace JalneTia
{
    /// <summary>
    /// Why a request failed, with the server's text for it.
    /// </summary>
    public readonly record struct WebExceptionWithReasonText(WebExceptionReason Reason, string ReasonText);
}
