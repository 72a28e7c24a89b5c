namespace JalneTia.Common.Models.Loggers;

/// <summary>
/// A folder or file in the logs folder as the logs browser lists it.
/// </summary>
public class LogDirectoryItem
{
    public LogDirectoryItemType ItemType { get; set; }
    public string DisplayName { get; set; }
    public string Path { get; set; }
    public DateTime CreatedOn { get; set; }
}
