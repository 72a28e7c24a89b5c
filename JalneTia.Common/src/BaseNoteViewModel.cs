/*
 * Edits a note owned by a parent entity, together with its file attachments. AddNew creates and
 * registers a note and opens it through Edit. AttachFile does the same and then adds a given file
 * at once, keeping a callback that runs after Done, Save or CancelAdd. Attachments from the
 * camera, the photo library, signature capture or AttachFile all pass through
 * DoAddNewNoteAttachment for a size check. CreateNewNoteAttachment then writes the bytes to disk,
 * adds the entity and lets the subclass link it. Save submits only the entities related to the
 * note. Cancel reverts them, and Done submits everything, but only in attach-file mode.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Utilities.Signature.Interfaces;
using JalneTia.Common.Models.Signatures;

namespace JalneTia;

public abstract class BaseNoteViewModel<TParentEntity, TNoteEntity, TNoteAttachmentEntity> :
    ViewModel
    where TParentEntity : Entity, new()
    where TNoteEntity : BaseNoteEntity, new()
    where TNoteAttachmentEntity : Entity, IAttachmentEntity, new()
{
    public abstract string NewAttachmentTitle { get; }
    public TNoteEntity Note
    {
        get => _note;
        // Also raises ShowAttachmentSection, since that value depends on the new note's
        // attachments.
        private set
        {
            SetProperty(ref _note, value);
            RaisePropertyChanged(nameof(ShowAttachmentSection));
        }
    }

    public bool IsAttachingAFile { get; private set; }
    public bool IsNew { get; private set; }
    /// <summary>
    /// False when there is no note or the note has no parent.
    /// </summary>
    public virtual bool CanUpdate => _note?.Parent?.CanUpdate ?? false;
    /// <summary>
    /// Blocked while AttachFile is running, so that flow adds only the file it was given.
    /// </summary>
    public bool CanAddAttachments => _featureAccessService.IsFileAttachmentsAvailable() && !IsAttachingAFile && CanUpdate;
    /// <summary>
    /// Always true when file attachments are available. Otherwise it is true only if the note
    /// already has attachments, so existing ones stay visible. It is false when there is no note.
    /// </summary>
    public bool ShowAttachmentSection => _featureAccessService.IsFileAttachmentsAvailable() ? true : Note?.NoteAttachments.Any() ?? false;

    protected BaseNoteViewModel(IWorkspace workspace) : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        _signatureCaptureService = AppContext.GetService<ISignatureCaptureService>();
    }

    protected virtual bool AllowSignatureAttachment => true;
    public virtual bool ShowRecentNotesSection => true;
    public virtual bool ShowAuditSection => true;
    public virtual bool UseSaveBehaviour => false;

    public override bool IsDetailView => true;

    private readonly IFeatureAccessService _featureAccessService;

    private readonly ISignatureCaptureService _signatureCaptureService;

    /// <summary>
    /// Set only by AttachFile. It runs after Done, Save or CancelAdd.
    /// </summary>
    private Action _attachFileCallback;
    /// <summary>
    /// Cache for LoadRecentNotes; null means not loaded yet.
    /// </summary>
    private List<string> _recentNotes;
    private TNoteEntity _note;

    public virtual void Edit(TNoteEntity note)
    {
        Note = note;

        OpenView();
    }

    /// <summary>
    /// The note is added to the entity set before its creator, time and parent are stamped. Edit
    /// then opens the view.
    /// </summary>
    public void AddNew(TParentEntity parent)
    {
        IsNew = true;

        TNoteEntity note = new()
        {
            Id = Guid.NewGuid()
        };

        GetDomainEntitySet().Add(note);
        note.CreatedBy = AppContext.Current.StaffMember.FullName;
        note.CreatedOn = AppContext.Current.GetNow();
        note.Parent = parent;

        Edit(note);
    }

    /// <summary>
    /// The flag and callback are set before AddNew, so the view opens in attach mode. The file is
    /// added after the view is open.
    /// </summary>
    public void AttachFile(TParentEntity customer, string fileName, byte[] bytes, Action callback)
    {
        IsAttachingAFile = true;
        _attachFileCallback = callback;

        AddNew(customer);

        DoAddNewNoteAttachment(fileName, bytes);
    }

    /// <summary>
    /// A failed validation or submit returns with the view still open. In attach mode every pending
    /// change is submitted (null argument). Otherwise nothing is submitted here and changes stay
    /// pending in the domain context.
    /// </summary>
    public async void Done()
    {
        if (!Validator.Validate(Note))
        {
            return;
        }

        if (IsAttachingAFile)
        {
            if (!await MellatraDomainContext.Default.SubmitChanges(null))
            {
                return;
            }
        }

        if (Note != null)
        {
            Note.ReloadDescription = true;
        }
        CloseView();

        RaiseParentPropertyChanged();

        if (IsAttachingAFile)
        {
            _attachFileCallback?.Invoke();
        }
    }

    /// <summary>
    /// Unlike Done, this always submits, but only the dirty entities tied to this note.
    /// </summary>
    public async void Save()
    {
        if (!Validator.Validate(Note))
        {
            return;
        }

        if (!await DoSave())
        {
            return;
        }

        if (Note != null)
        {
            Note.ReloadDescription = true;
        }
        CloseView();

        RaiseParentPropertyChanged();

        if (IsAttachingAFile)
        {
            _attachFileCallback?.Invoke();
        }
    }

    /// <summary>
    /// Returns the first submit's result even after a conflict was handled. The conflict handler
    /// has by then deleted or cancelled the note and closed the view.
    /// </summary>
    private async Task<bool> DoSave()
    {
        var submitResult = await MellatraDomainContext.Default.SubmitChanges(GetRelatedDirtyNoteEntities());
        if (!submitResult)
        {
            var dirtyEntities = GetRelatedDirtyNoteEntities();
            // Re-reads the dirty set after the failed submit and checks it for a conflict. The
            // deleted flag comes from the note's own conflict only.
            if (dirtyEntities.Where(e => e.EntityConflict != null).Any())
            {
                await HandleUpdateConflict(isDeleted: Note.EntityConflict?.IsDeleted ?? false);
            }
        }

        return submitResult;
    }

    private IEnumerable<Entity> GetRelatedDirtyNoteEntities()
    {
        // The link column name is the note type's entity name plus "Id", e.g. "JobNote" becomes
        // "JobNoteId".
        return MellatraDomainContext.Default.GetRelatedDirtyEntities(Note, $"{typeof(TNoteEntity).GetEntityTypeName()}Id");
    }

    private async Task HandleUpdateConflict(bool isDeleted)
    {
        // Local edits are reverted before alerting. A note deleted elsewhere is then removed
        // locally; any other conflict goes through Cancel.
        MellatraDomainContext.Default.RevertEntities(GetRelatedDirtyNoteEntities());

        if (isDeleted)
        {
            await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Note));
            Delete();
        }
        else
        {
            await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.Note));
            Cancel();
        }
    }

    public async void Cancel()
    {
        ShowBusyIndicator(AppStrings.Cancelling);

        // Waits 100 ms after showing the busy indicator before reverting and closing.
        await Task.Delay(100);

        MellatraDomainContext.Default.RevertEntities(GetRelatedDirtyNoteEntities());
        if (Note != null)
        {
            Note.ReloadDescription = true;
        }
        CloseView();

        HideBusyIndicator();
    }

    /// <summary>
    /// Removes the new note and its attachments, then runs the attach callback if one was set.
    /// </summary>
    public void CancelAdd()
    {
        Delete();
        _attachFileCallback?.Invoke();
    }

    public void Delete()
    {
        // ToList takes a snapshot because removing from the set may change NoteAttachments
        // mid-loop. Each attachment must be a TNoteAttachmentEntity or the cast throws.
        foreach (var attachment in Note.NoteAttachments.ToList())
        {
            GetDomainAttachmentEntitySet().Remove((TNoteAttachmentEntity)attachment);
        }

        GetDomainEntitySet().Remove(Note);
        CloseView();
    }

    protected abstract DomainContext.EntitySet<TNoteEntity> GetDomainEntitySet();

    protected abstract DomainContext.EntitySet<TParentEntity> GetDomainParentEntitySet();

    protected abstract DomainContext.EntitySet<TNoteAttachmentEntity> GetDomainAttachmentEntitySet();

    protected abstract void RaiseParentPropertyChanged();

    /// <summary>
    /// Only the first selected note is used. It replaces an empty note or is appended after a
    /// space, e.g. "Checked" and "Done" become "Checked Done".
    /// </summary>
    public async void ShowRecentNotes()
    {
        if (!await LoadRecentNotes())
        {
            return;
        }

        new SelectItemViewModel<string>(CurrentWorkspace)
        {
            ShowNoItemsCaption = true,
            NoItemsCaption = AppStrings.NoRecentNotes
        }.BeginSelectItems(() => _recentNotes, selectedEntities: null, AppStrings.RecentNotes, itemDisplayMember: null, callback: selectedNotes =>
        {
            if (!selectedNotes.Any())
            {
                return;
            }

            var selectedNote = selectedNotes.First();
            Note.Note = string.IsNullOrEmpty(Note.Note) ? selectedNote ?? "" : $"{Note.Note} {selectedNote}";
        });
    }

    private async Task<bool> LoadRecentNotes()
    {
        // A null result from GetRecentNotes is not cached, so the next call fetches again.
        if (_recentNotes != null)
        {
            return true;
        }

        ShowBusyIndicator();

        _recentNotes = await GetRecentNotes();

        HideBusyIndicator();

        EndLoadingAnalytics();

        return _recentNotes != null;
    }

    protected abstract Task<List<string>> GetRecentNotes();

    /// <summary>
    /// The signature option appears only when AllowSignatureAttachment is true. A help item for
    /// ScreenName is always added.
    /// </summary>
    public void AddNewNoteAttachment()
    {
        ActionSheetItems actionSheetItems = new(Workspace);
        actionSheetItems.Add(AppStrings.TakePhoto, TakePhoto);
        actionSheetItems.Add(AppStrings.TakeVideo, TakeVideo);
        actionSheetItems.Add(AppStrings.PickPhotoFromLibrary, PickPhotoFromLibrary);

        if (AllowSignatureAttachment)
        {
            actionSheetItems.Add(AppStrings.CaptureSignature, CaptureSignature);
        }

        actionSheetItems.AddHelp(ScreenName);
        actionSheetItems.PresentActionSheet(NewAttachmentTitle);
    }

    protected void TakePhoto()
    {
        // The media service hands the picked file's name and bytes to DoAddNewNoteAttachment. The
        // same holds for the video and library actions below.
        ServiceManager.MediaService.TakePhoto(DoAddNewNoteAttachment);
    }

    protected void TakeVideo()
    {
        ServiceManager.MediaService.TakeVideo(DoAddNewNoteAttachment);
    }

    protected void PickPhotoFromLibrary()
    {
        ServiceManager.MediaService.PickPhotoFromLibrary(DoAddNewNoteAttachment);
    }

    protected void CaptureSignature()
    {
        var request = new JalneTia.Common.Application.Utilities.Signature.Models.Requests.SignatureCaptureRequest()
        {
            DefaultName = GetDefaultSignatureName(),
            SignedFunc = (response) =>
            {
                OnSignatureAttached(response.Name, response.SignatureData);
                // Adds the attachment synchronously and returns an already completed task.
                return Task.CompletedTask;
            }
        };

        _signatureCaptureService.CaptureSignature(request);
    }

    protected abstract string GetDefaultSignatureName();

    private void OnSignatureAttached(string name, byte[] signatureData)
    {
        // Gives "<name> <Signature text>.jpg", passed through CleanFileName.
        var fileName = Mellatra.Core.Application.Files.FileHelper.CleanFileName(name + " " + AppStrings.Signature + ".jpg");
        DoAddNewNoteAttachment(fileName, signatureData);
    }

    private async void DoAddNewNoteAttachment(string fileName, byte[] data)
    {
        // An empty file name or null data is ignored with no alert.
        if (String.IsNullOrEmpty(fileName) || data == null)
        {
            return;
        }

        var maximumSize = AppSettings.MaximumAttachmentSize;
        // Integer division, so the alert rounds down: 10485760 bytes shows 10, and 5000000 shows
        // 4. Data exactly at the limit is accepted.
        var maximumSizeAsMegabytes = maximumSize / (1024 * 1024);

        if (data.Length > maximumSize)
        {
            await AlertAsync(string.Format(AppStrings.NoteAttachmentSizeError, maximumSizeAsMegabytes));
            return;
        }

        CreateNewNoteAttachment(fileName, data);
    }

    protected abstract void FinishLinkingAttachment(TNoteAttachmentEntity noteAttachment);

    private async void CreateNewNoteAttachment(string fileName, byte[] data)
    {
        TNoteAttachmentEntity noteAttachment = new()
        {
            Id = Guid.NewGuid(),
            CreatedBy = AppContext.Current.StaffMember.FullName,
            CreatedOn = AppContext.Current.GetNow(),
            FileName = fileName,
            FileSize = data.Length
        };
        // The file goes to the temporary path (true), unlike the preview path in
        // AttachmentPreviewViewModel, which passes false.
        noteAttachment.TemporaryPath = AttachmentHelper.GetDirectoryPath(new AttachmentEntity
        {
            Id = noteAttachment.Id.ToString(),
            Name = fileName
        }, true);

        try
        {
            File.WriteAllBytes(noteAttachment.TemporaryPath, data);
        }
        catch (Exception ex)
        {
            ex.HandleException();
            await AlertAsync(AppStrings.ErrorTitle, AppStrings.AttachmentError);
            return;
        }

        // Reached only after the write succeeded, so a failed write leaves no attachment entity
        // behind.
        GetDomainAttachmentEntitySet().Add(noteAttachment);
        FinishLinkingAttachment(noteAttachment);
    }

    public void ShowAttachmentActions(TNoteAttachmentEntity attachment)
    {
        ActionSheetItems actionSheetItems = new(Workspace);

        actionSheetItems.Add(AppStrings.OpenFile, async () =>
        {
            await AttachmentHelper.ViewAttachment(attachment);
        });

        if (CanUpdate)
        {
            // Delete is offered only when the note's parent can be updated.
            actionSheetItems.AddDelete(() => DeleteAttachment(attachment));
        }

        actionSheetItems.PresentActionSheet();
    }

    public async void ShowAttachmentPreview(TNoteAttachmentEntity attachment)
    {
        // An attachment still in the Added state gets an alert first. The preview is pushed in
        // either case.
        if (attachment.EntityState == EntityState.Added)
        {
            await AlertAsync(AppStrings.PreviewNotAvailableYet);
        }

        AttachmentPreviewViewModel attachmentPreviewViewModel = new(Workspace, attachment, Note);
        attachmentPreviewViewModel.PushViewOnToWorkspace();
    }

    public async void DeleteAttachment(TNoteAttachmentEntity attachment)
    {
        if (await ConfirmAsync("", string.Format(AppStrings.DeleteAttachmentConfirmation, attachment.FileName), AppStrings.Cancel, AppStrings.Delete, false))
        {
            // Raising NoteAttachments on the note lets views bound to the list refresh after the
            // removal.
            GetDomainAttachmentEntitySet().Remove(attachment);
            Note.RaisePropertyChanged(nameof(BaseNoteEntity.NoteAttachments));
        }
    }

    protected override bool OnDismissViewRequested(object requestor)
    {
        // An unchanged note can always be dismissed. An added or modified one only if it
        // validates.
        if (Note.IsAddedOrModified)
        {
            return Validator.Validate(Note);
        }

        return true;
    }
}
