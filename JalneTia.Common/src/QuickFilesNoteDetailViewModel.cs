/*
 * Quick note detail view model for picked files that takes all its media-note behaviour from the
 * base class and adds a single reaction. When the base reports that a note's last attachment was
 * removed, it asks the note manager to create a new quick pick-files note for the same parent id.
 */
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

namespace JalneTia;

public class QuickFilesNoteDetailViewModel : BaseQuickMediaNoteDetailViewModel
{
    private readonly INoteManager _noteManager;

    public QuickFilesNoteDetailViewModel(INoteService noteService, 
        IObjectMapper objectMapper, 
        IJobService jobService,
        IPageNavigationService pageNavigationService, 
        IBusyIndicatorService busyIndicatorService, 
        IToastService toastService, 
        IDialogService dialogService, 
        IMessagingService messagingService, 
        INoteAttachmentPipeline noteAttachmentPipeline,
        INoteManager noteManager) 
        : base(noteService, objectMapper, jobService, pageNavigationService, busyIndicatorService, 
            toastService, dialogService, messagingService, noteAttachmentPipeline)
    {
        _noteManager = noteManager;
    }

    /// <summary>
    /// Receives the parent id from the base class and passes it unchanged to the note manager, not
    /// to the note service.
    /// </summary>
    protected override void OnLastAttachmentRemoved(Guid parentId)
    {
        _noteManager.CreateQuickPickFilesNote(parentId);
    }
}
