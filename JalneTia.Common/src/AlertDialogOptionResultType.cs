namespace JalneTia;

/// <summary>
/// For AlertDialogs with multiple options, define what option the user has chosen.
/// </summary>
public enum AlertDialogOptionResultType
{
    /// <summary>
    /// Positive is 0, so an unrecorded choice reads as Positive.
    /// </summary>
    Positive,
    Neutral,
    Negative
}
