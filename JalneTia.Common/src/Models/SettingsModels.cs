namespace JalneTia.Models;

/// <summary>
/// One titled section of the settings list, holding its visible SettingsItem rows.
/// </summary>
public class SettingsSection : ListGroup
{
    public SettingsSection(string title) : base(title)
    {
    }
}

/// <summary>
/// One row of the settings list: its icon, title and right-hand marker, the action a tap runs and
/// the check that decides whether the row is shown.
/// </summary>
public class SettingsItem
{
    public int SortIndex { get; set; }
    public ImageSource LeftAccessory { get; set; }
    public string Title { get; set; }
    public string RightAccessoryType { get; set; }
    public Action ClickAction { get; set; }
    public Func<bool> CanView { get; set; } = () => true;
    public string AutomatedId { get; set; }
    /// <summary>
    /// Names the row template that ListTemplateSelector picks for this item.
    /// </summary>
    public string ViewType { get; set; }
}
