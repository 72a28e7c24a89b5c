namespace JalneTia
{
    /// <summary>
    /// Why a request failed, with the server's text for it and any custom data that came with it.
    /// </summary>
    public readonly record struct WebExceptionWithReasonText(WebExceptionReason Reason, string ReasonText, Dictionary<string, string> CustomData = null);
}
