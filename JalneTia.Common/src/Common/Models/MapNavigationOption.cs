namespace JalneTia.Common.Models;

/// <summary>
/// A navigation app the user can pick as the default, with the caption shown for it.
/// </summary>
public class MapNavigationOption
{
    public MapNavigationOptionTypes Type { get; set; }
    public string Caption { get; set; }
}
