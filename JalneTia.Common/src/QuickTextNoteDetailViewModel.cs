/*
 * Quick text note detail view model that reuses its base's quick-note loading and changes only
 * when saving is allowed: CanSave is true only when Text is neither null nor empty.
 */
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

namespace JalneTia;

public class QuickTextNoteDetailViewModel : BaseQuickNoteDetailViewModel
{
    /// <summary>
    /// Whitespace-only text still counts as non-empty, so it can be saved.
    /// </summary>
    public override bool CanSave => !string.IsNullOrEmpty(Text);
    
    public QuickTextNoteDetailViewModel(INoteService noteService, 
        IObjectMapper objectMapper, 
        IJobService jobService,
        IPageNavigationService pageNavigationService, 
        IBusyIndicatorService busyIndicatorService, 
        IToastService toastService, 
        IDialogService dialogService) 
    : base(noteService, objectMapper, jobService, pageNavigationService, busyIndicatorService, 
        toastService, dialogService)
    {
    }
}
