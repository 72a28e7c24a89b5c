/*
 * View state for one file attached to a note. It holds identity, ownership, file metadata and the
 * paths to the file and its preview. FileName, FilePath, PreviewPath, LastProcessingState and
 * FailedReason notify through SetProperty, so bound views update as processing moves on.
 */
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Infrastructure;
using Mellatra.Core.Application.Attachments.Enumerations;

namespace JalneTia.Common.Application.Notes.Models;

public class FileAttachmentViewData : ObservableObject
{
    public FileAttachmentViewData()
    {
        // A new attachment starts as New (not synchronized) until something marks it otherwise.
        DataState = DataState.New;
    }

    /// <summary>
    /// Unlike the notifying properties, DataState and the other auto-properties raise no change
    /// event, so bindings don't see later changes to them.
    /// </summary>
    public DataState DataState { get; set; }

    public NoteProcessingState LastProcessingState
    {
        get => _lastProcessingState;
        set => SetProperty(ref _lastProcessingState, value);
    }


    public string AssetPath { get; set; }
    public Guid Id { get; set; }
    public Guid NoteId { get; set; }
    public Guid ParentId { get; set; }
    /// <summary>
    /// Fully qualified to select the Notes enumeration, since another Notes enumerations namespace
    /// is imported above.
    /// </summary>
    public Mellatra.Core.Application.Notes.Enumerations.NoteType NoteType { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public int FileSize { get; set; }
    public string MimeType { get; set; }
    public bool HasPreview { get; set; }
    public bool PreviewLoaded { get; set; }
    public Guid? TemporaryAttachmentId { get; set; }
    public int SortOrder { get; set; }

    public AttachmentProcessingFailedReasons FailedReason
    {
        get => _failedReason;
        set => SetProperty(ref _failedReason, value);
    }

    private NoteProcessingState _lastProcessingState;
    private AttachmentProcessingFailedReasons _failedReason;

    public string FileName
    {
        get => _fileName;
        set => SetProperty(ref _fileName, value);
    }

    public string FilePath
    {
        get => _filePath;
        set => SetProperty(ref _filePath, value);
    }

    public string PreviewPath
    {
        get => _previewPath;
        set => SetProperty(ref _previewPath, value);
    }

    private string _fileName;
    private string _filePath;
    private string _previewPath;
}
