namespace JalneTia;

/// <summary>
/// Save is 0, so an unassigned EditAction cannot be told apart from a real save. Set the action
/// explicitly.
/// </summary>
public enum EditAction
{
    /// <summary>
    /// Indicates the user saved and then exited
    /// </summary>
    Save = 0,

    /// <summary>
    /// Indicates user canceled changes and exited 
    /// </summary>
    Cancel = 1,

    /// <summary>
    /// Indicates user deleted an item (and then exited)
    /// </summary>
    Delete = 2,

    /// <summary>
    /// Indicates the user resolved the current configuration of the page and want to continue
    /// </summary>
    Accept = 3,

    /// <summary>
    /// Indicates the user doesn't agree with the current page configurations and wants to exit.
    /// </summary>
    Decline = 4,
}
