namespace JalneTia;

/// <summary>
/// View for displaying and managing quick files note content
/// </summary>
public class QuickFilesNoteDetailView : QuickMediaNoteDetailView
{
    /// <summary>
    /// Initializes a new instance of QuickFilesNoteDetailView
    /// </summary>
    /// <param name="viewModel">View model managing files note data and commands</param>
    public QuickFilesNoteDetailView(QuickFilesNoteDetailViewModel viewModel) : base(viewModel)
    {
    }
}
