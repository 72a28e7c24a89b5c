/*
 * Loads a quick note's detail through the base note view model, then marks the note's parent as a
 * job and fetches that job's brief data into the bindable Job property. The base load has to
 * finish first, because ParentId, which the job lookup reads, is checked only afterwards. A note
 * with no parent is cancelled instead of being loaded. Derived quick-note view models share this
 * loading path and the injected job service.
 */
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

namespace JalneTia;

public abstract class BaseQuickNoteDetailViewModel : BaseNoteDetailViewModel
{
    /// <summary>
    /// Protected so that derived quick-note view models can also use the job service.
    /// </summary>
    protected readonly IJobService _jobService;

    private JobBriefData _job;
    public JobBriefData Job
    {
        get => _job;
        set => SetProperty(ref _job, value);
    }

    public BaseQuickNoteDetailViewModel(INoteService noteService, 
                                        IObjectMapper objectMapper, 
                                        IJobService jobService, 
                                        IPageNavigationService pageNavigationService, 
                                        IBusyIndicatorService busyIndicatorService, 
                                        IToastService toastService, 
                                        IDialogService dialogService) 
    : base(noteService, objectMapper, pageNavigationService, busyIndicatorService, toastService, dialogService)
    {
        _jobService = jobService;
    }

    public override async Task LoadAsync()
    {
        await base.LoadAsync();
        ParentType = NoteType.Job;

        await LoadJobBriefDataAsync();
    }

    private async Task LoadJobBriefDataAsync()
    {
        // Without a parent job there is nothing to fetch, so the view is cancelled and Job is left
        // unchanged.
        if (ParentId == null)
        {
            Cancel();
            return;
        }

        var jobResponse = await _jobService.GetJobBriefDataAsync(ParentId.Value);
        Job = jobResponse.Data;
    }
}
