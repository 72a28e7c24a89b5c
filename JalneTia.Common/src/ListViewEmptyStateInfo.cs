namespace JalneTia;

/// <summary>
/// What an empty list shows: the text, and the help article the learn-more link opens.
/// </summary>
public class ListViewEmptyStateInfo
{
    public string EmptyStateText { get; set; }
    public string EmptyStateLearnMoreLink { get; set; }
    public string EmptyStateLearnMoreText { get; set; }
    public string EmptyStateLearnMoreHelpTitle { get; set; }
}
