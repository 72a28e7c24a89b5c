
/*
 * Shows a note's attachments with one selected, opens the selected attachment on the main thread,
 * and works out where an attachment's preview image is stored.
 */
namespace JalneTia;

public class AttachmentPreviewViewModel : ViewModel
{
    public IAttachmentEntity SelectedAttachment
    {
        get => _selectedAttachment;
        set => SetProperty(ref _selectedAttachment, value);
    }

    private readonly BaseNoteEntity _note;
    private IAttachmentEntity _selectedAttachment;

    /// <summary>
    /// Yields null if the note's NoteAttachments collection is not an
    /// IEnumerable&lt;IAttachmentEntity&gt;, because of the `as` cast.
    /// </summary>
    public IEnumerable<IAttachmentEntity> Attachments => _note.NoteAttachments as IEnumerable<IAttachmentEntity>;

    public AttachmentPreviewViewModel(IWorkspace workspace, IAttachmentEntity attachment, BaseNoteEntity note) : base(workspace)
    {
        _note = note;
        SelectedAttachment = attachment;
    }

    public void ViewAttachment()
    {
        ServiceManager.ThreadingService.InvokeOnMainThread(async () => await AttachmentHelper.ViewAttachment(SelectedAttachment));
    }

    /// <summary>
    /// Builds a throwaway AttachmentEntity named "preview_{Id}_{FileName}" and passes false, where
    /// note attachments pass true. For example, FileName "a.jpg" gives the name
    /// "preview_&lt;id&gt;_a.jpg".
    /// </summary>
    public string GetPreviewImageDocumentPath(IAttachmentEntity attachment)
    {
        return AttachmentHelper.GetDirectoryPath(new AttachmentEntity
        {
            Id = attachment.Id.ToString(),
            Name = $"preview_{attachment.Id}_{attachment.FileName}"
        }, false);
    }
}
