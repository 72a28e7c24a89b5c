namespace JalneTia;

/// <summary>
/// Represents the meaning of an ActionSheet button. The difference is <see cref="IAlertDialogService"/> needs to decide on a per platform basis how to set
/// the visual style of a button (argh!)
/// </summary>
public enum ActionSheetButtonType
{
    /// <summary>
    /// A button which just does something
    /// </summary>
    Other,

    /// <summary>
    /// A cancel button. There should only be one of these at most, and it should appear at the bottom of the list on all platforms
    /// </summary>
    Cancel,

    /// <summary>
    /// A destructive button (deletes or otherwise modifies something irreversibly) 
    /// </summary>
    Destructive,
}
