/*
 * Edit-note view models for a MAUI app are defined here. A base view model loads a note by parent
 * type and id, maps itself to NoteData and inserts it through INoteService. A per-attachment view
 * model follows processing and upload messages. A quick-media variant turns pending asset paths
 * into attachments during load. The parts talk through IMessagingService: each
 * NoteAttachmentViewModel broadcasts NoteProcessingUpdateMessage after a processing message for
 * its attachment and sends RemoveNoteAttachmentMessage on delete, and the quick-media view model
 * reacts to both once SetupListeners has run. Whether save is enabled is recomputed through
 * OnContentChanged, which both text edits and attachment changes trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.Controls;

using Mellatra.Core.Application.Attachments.Enumerations;
using Mellatra.Core.Application.Files;
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Notes;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Application.Notes.Response;
using Mellatra.Core.Data.Common.Enumerations;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

using JalneTia.Common.Application.Notes.Models;
using JalneTia.Common.Framework.Helpers;

namespace JalneTia
{
    #region vendor/pinvoke/JalneTia.Common/Application/Notes/ViewModels/BaseNoteDetailViewModel.cs
    /// <summary>
    /// Subclasses supply CanSave; the base owns loading and saving one note identified by
    /// ParentType and Id, with Text and the attachment collection as its editable content.
    /// </summary>
    public abstract class BaseNoteDetailViewModel : ViewModel
    {

        #region Fields

        /// <summary>
        /// Both commands are created on first access and then reused, so bound controls keep the
        /// same instances.
        /// </summary>
        private IAsyncRelayCommand _saveCommand;
        private ICommand           _cancelCommand;

        private Guid        _id;
        private Guid?       _parentId;
        private NoteType    _parentType;
        private string      _text;

        protected readonly INoteService           _noteService;
        protected readonly IObjectMapper          _objectMapper;
        protected readonly IPageNavigationService _pageNavigationService;
        protected readonly IBusyIndicatorService  _busyIndicatorService;
        protected readonly IToastService          _toastService;
        protected readonly IDialogService         _dialogService;

        #endregion

        #region Properties

        public abstract bool      CanSave           { get; }
        /// <summary>
        /// CanExecute reads CanSave, which is only re-queried when OnContentChanged calls
        /// NotifyCanExecuteChanged.
        /// </summary>
        public IAsyncRelayCommand SaveCommand       => _saveCommand ??= new AsyncRelayCommand(
                                                            async () => await SaveAsync(),
                                                            () => CanSave);

        public ICommand      CancelCommand    => _cancelCommand ??= new Command(Cancel);

        /// <summary>
        /// Holds whatever GetNoteAsync returned, even when the response also carried errors.
        /// </summary>
        public NoteData ExistingNoteData { get; set; }

        public Guid Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public Guid? ParentId
        {
            get => _parentId;
            set => SetProperty(ref _parentId, value);
        }

        public NoteType ParentType
        {
            get => _parentType;
            set => SetProperty(ref _parentType, value);
        }

        public string Text
        {
            get => _text;
            set
            {
                // SetProperty returns false for an unchanged value, so assigning the same text
                // does not re-evaluate CanSave.
                if (SetProperty(ref _text, value))
                    OnContentChanged();
            }
        }

        public FastObservableCollection<FileAttachmentViewData>  FileAttachmentsViewData    => _fileAttachmentsViewData;
        /// <summary>
        /// The field is readonly and filled in place, so bindings to this collection instance stay
        /// valid across loads.
        /// </summary>
        private readonly FastObservableCollection<FileAttachmentViewData>  _fileAttachmentsViewData = [];

        #endregion

        #region Constructors

        protected BaseNoteDetailViewModel(INoteService           noteService,
                                          IObjectMapper          objectMapper,
                                          IPageNavigationService pageNavigationService,
                                          IBusyIndicatorService  busyIndicatorService,
                                          IToastService          toastService,
                                          IDialogService         dialogService)
        {
            _noteService           = noteService;
            _objectMapper          = objectMapper;
            _pageNavigationService = pageNavigationService;
            _busyIndicatorService  = busyIndicatorService;
            _toastService          = toastService;
            _dialogService         = dialogService;
        }

        #endregion

        #region Methods

        protected virtual void Cancel()
        {
            _pageNavigationService.DismissModal(this, TransitionAnimation.None);
        }

        /// <summary>
        /// An empty Id or an Unset ParentType marks a new note: a fresh Id is generated and nothing
        /// is fetched. Otherwise the stored note is fetched, and only a response with data and no
        /// errors fills Text and the attachments.
        /// </summary>
        public virtual async Task LoadAsync()
        {
            if (Id == Guid.Empty || ParentType == NoteType.Unset)
            {
                Id = Guid.NewGuid();
                return;
            }

            var response = await _noteService.GetNoteAsync(ParentType, Id);

            ExistingNoteData = response.Data;

            if (ExistingNoteData is null || response.Errors.Any())
                return;

            var text            = ExistingNoteData.Text;
            // A null attachment array is mapped as an empty one, so a note without attachments
            // still fills the collection.
            var attachmentDatas = _objectMapper.Map<FileAttachmentData[], FileAttachmentViewData[]>(ExistingNoteData.FileAttachments ?? []);

            // Setting Text runs OnContentChanged before the attachments are filled; the explicit
            // notification afterwards covers bindings to the collection property itself.
            Text = text;
            FileAttachmentsViewData.Fill(attachmentDatas);
            RaisePropertyChanged(nameof(FileAttachmentsViewData));
        }

        public virtual async Task SaveAsync()
        {
            // A failed validation returns before the busy indicator is shown, so there is nothing
            // to hide.
            if (!Validator.Validate(this))
                return;

            await _busyIndicatorService.ShowAsync(AppStrings.SavingNote);

            // The view model itself is the mapping source; the resulting NoteData's attachments
            // are then stamped with this note's ids.
            var note = _objectMapper.Map<BaseNoteDetailViewModel, NoteData>(this);
            SetFileAttachmentRelatedIds(note);

            var isSavedSuccessfully = await SaveNewNoteAsync(ParentType, note);

            // The indicator is hidden before the outcome is checked, so it disappears on success
            // and failure alike; on failure the modal stays open.
            await _busyIndicatorService.HideAsync();

            if (!isSavedSuccessfully)
                return;

            _pageNavigationService.DismissModal(this, TransitionAnimation.Slide);
            _toastService.Show(AppStrings.NoteSaved);
        }

        /// <summary>
        /// Every attachment gets this note's Id; ParentId is overwritten only when the view model
        /// has one, otherwise the mapped value stays.
        /// </summary>
        private void SetFileAttachmentRelatedIds(NoteData note)
        {
            foreach (var attachProcessingData in note.FileAttachments)
            {
                if (ParentId is not null)
                    attachProcessingData.ParentId = ParentId.Value;

                attachProcessingData.NoteId = Id;
            }
        }

        private async Task<bool> SaveNewNoteAsync(NoteType noteType, NoteData noteData)
        {
            var createNoteResponse = await _noteService.InsertAsync(noteType, noteData);

            // All errors are handed to ValidationErrors, but only a GenericError also raises an
            // alert; any error at all makes the method return false.
            createNoteResponse.Errors.SetValidationResults(ValidationErrors);

            if (createNoteResponse.Errors.Any(error => error is GenericError))
                await _dialogService.AlertAsync(AppStrings.NoteFailedSaveTitle, AppStrings.NoteFailedSaveMessage);

            return !createNoteResponse.Errors.Any();
        }

        /// <summary>
        /// Refreshes both the CanSave binding and the save command's enabled state; the Text setter
        /// and subclasses call it after content changes.
        /// </summary>
        protected virtual void OnContentChanged()
        {
            RaisePropertyChanged(nameof(CanSave));
            SaveCommand.NotifyCanExecuteChanged();
        }
        #endregion

    }
    #endregion
    #region vendor/pinvoke/JalneTia.Common/Application/Notes/ViewModels/NoteAttachmentViewModel.cs
    /// <summary>
    /// Represents one attachment row: it mirrors processing messages about its own attachment into
    /// FileAttachmentViewData and asks the owning note to delete it by message.
    /// </summary>
    public class NoteAttachmentViewModel : ViewModel
    {

        #region Fields

        private readonly INoteService             _noteService;
        private readonly INoteAttachmentPipeline  _noteAttachmentPipeline;
        private readonly IMessagingService        _messagingService;

        private IAsyncRelayCommand _deleteCommand;

        private bool  _isProcessing;

        private FileAttachmentViewData _fileAttachmentViewData;

        #endregion

        #region Properties

        public IAsyncRelayCommand                      DeleteCommand          => _deleteCommand ??= new AsyncRelayCommand(DeleteAttachmentAsync, () => CanDelete);

        public bool IsProcessing
        {
            get => _isProcessing;
            set
            {
                // Only a real change notifies; since CanDelete returns true in every state, these
                // notifications refresh bindings without disabling deletion.
                if (!SetProperty(ref _isProcessing, value))
                    return;

                RaisePropertyChanged(nameof(CanDelete));
                DeleteCommand?.NotifyCanExecuteChanged();
            }
        }

        public bool                                    CanDelete              => true;

        public FileAttachmentViewData FileAttachmentViewData
        {
            get => _fileAttachmentViewData;
            set => SetProperty(ref _fileAttachmentViewData, value);
        }

        #endregion

        #region Constructors

        public NoteAttachmentViewModel(INoteService                noteService,
                                       INoteAttachmentPipeline     noteAttachmentPipeline,
                                       IMessagingService           messagingService)
        {
            _noteService             = noteService;
            _noteAttachmentPipeline  = noteAttachmentPipeline;
            _messagingService        = messagingService;

            Initialise();
        }

        #endregion

        #region Methods

        private void Initialise()
        {
            // Subscribed from the constructor with this instance as the key, so every instance
            // receives every processing message and filters by id in the handler.
            _messagingService.Subscribe<NoteAttachmentProcessingMessage>(this, HandleNoteAttachmentProcessingMessage);
        }

        public async Task DownloadPreviewAsync()
        {
            // Requests the thumbnail size and stores the returned path as the preview, replacing
            // any path set during processing.
            var thumbFilePath = await _noteService.DownloadAttachmentAsync(FileAttachmentViewData.NoteType, FileAttachmentViewData.Id, FileAttachmentViewData.FileName, AttachmentDownloadSize.Thumbnail);
            FileAttachmentViewData.PreviewPath = thumbFilePath;
        }

        private void HandleNoteAttachmentProcessingMessage(NoteAttachmentProcessingMessage message)
        {
            // Messages for other attachments are ignored; with no view data assigned, the nullable
            // comparison is also unequal, so nothing is touched.
            if (message.AttachmentId != FileAttachmentViewData?.Id)
                return;

            // The four processing outcomes copy file details but leave IsProcessing as it was, so
            // it stays true until an upload completes or fails. Example: Processing,
            // ProcessCompleted, UploadCompleted leaves it true, true, false.
            switch (message.ProcessingState)
            {
                case NoteProcessingState.Processing:
                    IsProcessing = true;
                    break;
                case NoteProcessingState.ProcessCompleted:
                case NoteProcessingState.ProcessFailed:
                case NoteProcessingState.FileBlacklisted:
                case NoteProcessingState.FileOversized:
                    OnProcessCompleted(message);
                    break;
                case NoteProcessingState.UploadCompleted:
                    OnUploadCompleted(message);
                    IsProcessing = false;
                    break;
                case NoteProcessingState.UploadFailed:
                    IsProcessing = false;
                    break;
            }

            // Recorded for every matching message, including states with no case above; the
            // broadcast lets the note view model re-evaluate CanSave.
            FileAttachmentViewData.LastProcessingState = message.ProcessingState;

            _messagingService.Send(new NoteProcessingUpdateMessage());
        }

        private void OnProcessCompleted(NoteAttachmentProcessingMessage message)
        {
            FileAttachmentViewData.FileName = message.FileName;
            FileAttachmentViewData.FileSize = message.FileSize;
            FileAttachmentViewData.FilePath = message.FilePath;
            FileAttachmentViewData.MimeType = message.MimeType;

            // Only image file names get a preview; for other files PreviewPath and HasPreview keep
            // their earlier values.
            if (string.IsNullOrEmpty(message.FileName) || !FileHelper.IsImageFile(message.FileName))
                return;

            FileAttachmentViewData.PreviewPath = message.FilePath;
            FileAttachmentViewData.HasPreview  = !string.IsNullOrEmpty(message.FilePath);
        }

        private void OnUploadCompleted(NoteAttachmentProcessingMessage message)
        {
            // Only the temporary id is taken from this message; file details were copied when
            // processing finished.
            FileAttachmentViewData.TemporaryAttachmentId = message.TemporaryAttachmentId;
        }

        private Task DeleteAttachmentAsync()
        {
            // The row does not remove itself: the note view model removes it on this message,
            // which needs that view model's SetupListeners to have run.
            _messagingService.Send(new RemoveNoteAttachmentMessage()
            {
                AttachmentId = FileAttachmentViewData.Id
            });

            return Task.CompletedTask;
        }

        #endregion

    }

    #endregion
    #region vendor/pinvoke/JalneTia.Common/Application/Notes/ViewModels/QuickMedia/BaseQuickMediaNoteDetailViewModel.cs
    public abstract partial class BaseQuickMediaNoteDetailViewModel : BaseQuickNoteDetailViewModel
    {

        #region Fields

        /// <summary>
        /// Shared with subclasses; the messaging service carries the attachment messages this class
        /// handles after SetupListeners.
        /// </summary>
        protected     readonly IMessagingService        _messagingService;
        protected     readonly INoteAttachmentPipeline  _noteAttachmentPipeline;

        /// <summary>
        /// Both lists are created lazily through their properties, so the properties never return
        /// null.
        /// </summary>
        private List<string> _pendingProcessAssetPaths;
        private List<Task> _uploadTasks;

        #endregion

        #region Properties

        public string            TextEditorPlaceholder     => AppStrings.AddOptionalNoteTextHere;

        /// <summary>
        /// Paths placed here before LoadAsync are turned into attachments, and the list is then
        /// cleared.
        /// </summary>
        public List<string>      PendingProcessAssetPaths  => _pendingProcessAssetPaths ??= [];

        /// <summary>
        /// Holds upload tasks started during load without being awaited; SaveAsync waits for them
        /// and clears the list.
        /// </summary>
        public List<Task>      UploadTasks               => _uploadTasks              ??= [];

        public override bool CanSave => CheckIfAllowedToSave();

        #endregion

        #region Constructors

        public BaseQuickMediaNoteDetailViewModel(INoteService noteService, IObjectMapper objectMapper, IJobService jobService, IPageNavigationService pageNavigationService, IBusyIndicatorService busyIndicatorService,
                                                 IToastService toastService, IDialogService dialogService, IMessagingService messagingService, INoteAttachmentPipeline noteAttachmentPipeline) :
            base(noteService, objectMapper, jobService, pageNavigationService, busyIndicatorService, toastService, dialogService)
        {
            _messagingService        = messagingService;
            _noteAttachmentPipeline  = noteAttachmentPipeline;
        }

        #endregion

        #region Methods

        /// <summary>
        /// IsLoading brackets both steps, so the stored note and the new assets load under one
        /// loading state.
        /// </summary>
        public override async Task LoadAsync()
        {
            IsLoading = true;
            await base.LoadAsync();
            await LoadAssetsAsync();
            IsLoading = false;
        }

        /// <summary>
        /// Must be paired with TearDownListeners, which removes both subscriptions keyed by this
        /// instance. Processing updates re-run OnContentChanged, and remove requests drop the
        /// matching attachment.
        /// </summary>
        public void SetupListeners()
        {
            _messagingService.Subscribe<NoteProcessingUpdateMessage>(this, message => OnContentChanged());

            _messagingService.Subscribe<RemoveNoteAttachmentMessage>(this, message => RemoveAttachment(message.AttachmentId));
        }

        public void TearDownListeners()
        {
            _messagingService.Unsubscribe<NoteProcessingUpdateMessage>(this);
            _messagingService.Unsubscribe<RemoveNoteAttachmentMessage>(this);
        }

        private async Task LoadAssetsAsync()
        {
            // An empty list skips processing entirely.
            if (PendingProcessAssetPaths?.Any() != true)
                return;

            List<FileAttachmentViewData> processedFiles = [ ];

            // Assets are processed one at a time over a copy of the list, and each result is kept
            // even when processing failed.
            foreach (var assetPath in PendingProcessAssetPaths.ToArray())
            {
                var fileAttachment = await AddNewFileAttachmentAsync(assetPath);
                processedFiles.Add(fileAttachment);
            }

            // Rows are ordered by FailedReason value first and by SortOrder within it.
            FileAttachmentsViewData.Fill(processedFiles.OrderBy(viewData => viewData.FailedReason).ThenBy(viewData => viewData.SortOrder));
            PendingProcessAssetPaths.Clear();

            // Needed because filling the collection does not go through OnContentChanged.
            SaveCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Saving needs at least one attachment and none failed as Unknown, Blacklisted or
        /// Oversized. Example: three attachments with one Oversized gives false; an empty
        /// collection gives false even with text. Upload failures are checked at save time instead.
        /// </summary>
        private bool CheckIfAllowedToSave()
        {
            var hasFailures      = FileAttachmentsViewData.Any(viewData => viewData.FailedReason is AttachmentProcessingFailedReasons.Unknown or AttachmentProcessingFailedReasons.Blacklisted or AttachmentProcessingFailedReasons.Oversized);
            var hasAttachments   = FileAttachmentsViewData.Any();

            return hasAttachments && !hasFailures;
        }

        /// <summary>
        /// async void because it runs from a message callback; every row with the id is removed,
        /// and with no match the content is still re-evaluated.
        /// </summary>
        private async void RemoveAttachment(Guid attachmentId)
        {
            var fileAttachments = FileAttachmentsViewData.Where(viewData => viewData.Id == attachmentId).ToArray();

            if (fileAttachments.Any())
                FileAttachmentsViewData.RemoveRange(fileAttachments);

            await OnFileAttachmentsViewDataChanged();
        }

        protected override void Cancel()
        {
            // Asset clean-up runs before the inherited cancel, so it happens on every cancel,
            // including the automatic one after the last attachment is removed.
            _noteAttachmentPipeline.RunAssetsCleanUp();
            base.Cancel();
        }

        /// <summary>
        /// Removing the last attachment closes the note: Cancel cleans up and dismisses, then after
        /// one second the subclass receives the parent id, but only when ParentId is set.
        /// </summary>
        private async Task OnFileAttachmentsViewDataChanged()
        {
            OnContentChanged();

            if (FileAttachmentsViewData.Any())
                return;

            Cancel();

            await Task.Delay(1000);

            if (ParentId != null)
                OnLastAttachmentRemoved(ParentId.Value);
        }

        protected abstract void OnLastAttachmentRemoved(Guid parentId);

        /// <summary>
        /// Each new attachment gets a fresh Id and DataState.New, and that same Id is passed to
        /// both pipeline calls.
        /// </summary>
        private async Task<FileAttachmentViewData> AddNewFileAttachmentAsync(string filePath)
        {
            FileAttachmentViewData newFileAttachment = new()
            {
                Id = Guid.NewGuid(),
                DataState = DataState.New,
                AssetPath = filePath
            };

            // A null path yields an attachment marked FileCouldNotBeLoaded without calling the
            // pipeline; its FailedReason keeps its default.
            if (filePath is null)
            {
                newFileAttachment.LastProcessingState = NoteProcessingState.FileCouldNotBeLoaded;
                return newFileAttachment;
            }

            var processResponse = await _noteAttachmentPipeline.RunAttachmentProcessAsync(newFileAttachment.Id, newFileAttachment.AssetPath);

            newFileAttachment.FileName      = processResponse.FileName;
            newFileAttachment.FileSize      = processResponse.FileSize;
            newFileAttachment.FilePath      = processResponse.FilePath;
            newFileAttachment.MimeType      = processResponse.MimeType;
            newFileAttachment.FailedReason  = processResponse.FailedReasons;

            // Same preview rule as NoteAttachmentViewModel.OnProcessCompleted: images only, and
            // HasPreview only with a non-empty path.
            if (FileHelper.IsImageFile(newFileAttachment.FileName))
            {
                newFileAttachment.PreviewPath = newFileAttachment.FilePath;
                newFileAttachment.HasPreview  = !string.IsNullOrEmpty(newFileAttachment.FilePath);
            }

            if(processResponse.Success)
            {
                newFileAttachment.LastProcessingState = NoteProcessingState.ProcessCompleted;
                // The upload is started but not awaited, so loading moves on to the next asset;
                // SaveAsync waits for it later.
                var uploadTask = _noteAttachmentPipeline.RunUploadFileAsync(newFileAttachment.Id, processResponse.FileName, processResponse.MimeType);
                UploadTasks.Add(uploadTask);
            }
            else
            {
                // Example: Blacklisted maps to FileBlacklisted, Oversized to FileOversized, and
                // Unknown or any other reason to ProcessFailed.
                newFileAttachment.LastProcessingState = processResponse.FailedReasons switch
                {
                    AttachmentProcessingFailedReasons.Blacklisted      => NoteProcessingState.FileBlacklisted,
                    AttachmentProcessingFailedReasons.Oversized        => NoteProcessingState.FileOversized,
                    _                                                  => NoteProcessingState.ProcessFailed
                };
            }

            return newFileAttachment;
        }

        /// <summary>
        /// Keeps the inherited CanSave refresh and also re-notifies the placeholder text.
        /// </summary>
        protected override void OnContentChanged()
        {
            base.OnContentChanged();
            RaisePropertyChanged(nameof(TextEditorPlaceholder));
        }
        /// <summary>
        /// Uploads are awaited first so their failures are known; the inherited save runs only if
        /// none failed, and asset clean-up runs whatever the outcome.
        /// </summary>
        public override async Task SaveAsync()
        {
            await CompleteRemainingUploadTasksAsync();

            if (await EnsureUploadSuccessAsync())
                await base.SaveAsync();

            _noteAttachmentPipeline.RunAssetsCleanUp();
        }

        /// <summary>
        /// The note is saved only when no attachment failed to upload; otherwise the user is told
        /// and the note stays open.
        /// </summary>
        private async Task<bool> EnsureUploadSuccessAsync()
        {
            if (!FileAttachmentsViewData.Any(viewData => viewData.LastProcessingState == NoteProcessingState.UploadFailed))
                return true;

            await _dialogService.AlertAsync(AppStrings.NoteFailedSaveTitle, AppStrings.NoteFailedSaveMessage);
            return false;
        }

        private async Task CompleteRemainingUploadTasksAsync()
        {
            // The busy indicator appears only while an upload is still running; the list is
            // cleared either way, so finished tasks are not awaited again on the next save.
            if (UploadTasks.Any(task => !task.IsCompleted))
            {
                await _busyIndicatorService.ShowAsync(AppStrings.SavingNote);
                await Task.WhenAll(UploadTasks);
                await _busyIndicatorService.HideAsync();
            }
            UploadTasks.Clear();
        }

        #endregion

    }

    #endregion
}
