namespace JalneTia;

/// <summary>
/// Horizontal positions for the logo.
/// </summary>
public enum DocumentFormatLogoPositionId
{
    /// <summary>
    /// The values are 1, 3 and 4 with no 2. Keep the numbers unchanged.
    /// </summary>
    Centre = 1, 
    Left = 3,
    Right = 4,
}
