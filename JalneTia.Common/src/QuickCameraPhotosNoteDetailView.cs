namespace JalneTia;

/// <summary>
/// View for displaying and managing quick camera photos note content
/// </summary>
public class QuickCameraPhotosNoteDetailView : QuickMediaNoteDetailView
{
    /// <summary>
    /// Initializes a new instance of QuickCameraPhotosNoteDetailView
    /// </summary>
    /// <param name="viewModel">View model managing camera photos note data and commands</param>
    public QuickCameraPhotosNoteDetailView(BaseQuickMediaNoteDetailViewModel viewModel) : base(viewModel)
    {
    }
}
