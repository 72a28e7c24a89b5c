namespace JalneTia;

/// <summary>
/// How an email is sent: as a PDF, as a link and PDF, or as a link only.
/// </summary>
public enum EmailModeType
{
    /// <summary>
    /// No member is 0, so a default value matches no email mode.
    /// </summary>
    Pdf = 1,
    LinkAndPdf = 2,
    LinkOnly = 3,
}
