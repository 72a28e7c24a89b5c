namespace JalneTia;

/// <summary>
/// Names and label clean-up for analytics events.
/// </summary>
public static class AnalyticsHelper
{
    public enum AnalyticsCategory
    {
        UpdateAccountingSoftwareAccess
    }

    public enum AnalyticsAction
    {
        NavigatedToSetting,
        DidNotNavigateToSetting
    }

    /// <summary>
    /// Analytics labels keep letters, digits and underscores only, at most 100 characters; every
    /// other character becomes an underscore.
    /// </summary>
    public static string SanitizeAnalyticsEventLabel(string label)
    {
        var sanitized = new string((label ?? string.Empty).Trim().Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
        return sanitized.Length > 100 ? sanitized.Substring(0, 100) : sanitized;
    }
}
