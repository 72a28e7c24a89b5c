/*
 * Edits a single job service report. PresentView either creates a new report in the shared domain
 * context and auto-populates it from the job, or reloads an existing one from the server, then
 * builds a tracker and opens the view. Most actions (approve, copy, revise, preview, email, status
 * changes, signing, opening the customer) first run DoSave. DoSave submits the report's dirty
 * related entities and, when the server reports conflicts, reverts them and either closes the view
 * or reloads the report. Copying swaps in a new report and tracker and queues attachment copies
 * that are sent after the next successful save. JobServiceReport is reassigned after
 * auto-population, a reload, an approval or a copy.
 */
using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.Utilities.Signature.Interfaces;
using JalneTia.Common.Application.Utilities.Signature.Models.Requests;
using JalneTia.Common.Application.Email.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class JobServiceReportOverviewViewModel : ViewModel, IDownloadPreview
{
    #region Fields

    private readonly ISignatureCaptureService _signatureCaptureService;
    private readonly IEmailService _emailService;

    public const string JobServiceReportDocumentName = "JobServiceReport.pdf";

    #endregion

    #region Constructor

    public JobServiceReportOverviewViewModel(IWorkspace workspace)
        : base(workspace)
    {
        _signatureCaptureService = AppContext.GetService<ISignatureCaptureService>();
        _emailService = AppContext.GetService<IEmailService>();
    }

    #endregion

    #region Properties

    public override bool IsDetailView => true;
    public override PageNavigationKey? NavigationKey => PageNavigationKey.AdministrationJobServiceReport;

    public JobEntity Job { get; private set; }

    public JobServiceReportEntity JobServiceReport { get; private set; }

    public IEnumerable<DocumentFormatEntity> DocumentFormats { get; private set; }

    /// <summary>
    /// Created in PresentView and again after each copy; DoSave calls RefreshSource on it before
    /// submitting, and document format changes refresh its list.
    /// </summary>
    public JobServiceReportOverviewTracker Tracker { get; set; }

    /// <summary>
    /// Set once a new report has been auto-populated or an existing report has been supplied.
    /// </summary>
    public bool AutoPopulated { get; private set; }

    /// <summary>
    /// Exposes AddNewDocumentTheme as a delegate; only the success flag is returned, and the added
    /// format itself is not kept here.
    /// </summary>
    public Func<Task<bool>> AddNewDocumentThemeFunc => AddNewDocumentTheme;

    #endregion

    #region GridView Events
    private async Task<bool> AddNewDocumentTheme()
    {
        var (success, documentFormat) = await SettingsHelper.AddNewDocumentTheme(Workspace);
        return success;
    }

    #endregion

    #region Views

    public async Task PresentView(JobEntity job, JobServiceReportEntity jobServiceReport = null)
    {
        Job = job;
        DocumentFormats = MellatraDomainContext.Default.DocumentFormats;

        if (jobServiceReport == null)
        {
            JobServiceReport = InitializeReport(job);
            await AutoPopulateReport();
        }
        else
        {
            JobServiceReport = jobServiceReport;
            AutoPopulated = true;

            // When refreshing an existing report fails, no tracker is built and the view is never
            // opened.
            if (!await RefreshJobServiceReport(jobServiceReport.Id))
                return;
        }

        Tracker = new JobServiceReportOverviewTracker(JobServiceReport);

        // The handler reads the Tracker property when the event fires, so it refreshes whichever
        // tracker is current at that moment.
        JobServiceReport.DocumentFormatChanged += () => { Tracker?.RefreshList(); };

        OpenView();
    }

    private JobServiceReportEntity InitializeReport(JobEntity job)
    {
        // A new report gets a fresh id, the current time as both report and creation date, and the
        // current staff member as creator.
        var jobServiceReport = new JobServiceReportEntity
        {
            Id = Guid.NewGuid(),
            ReportDate = DateTime.Now,
            CreatedOn = DateTime.Now,
            CreatedByStaffMemberId = AppContext.Current.StaffMember.Id
        };

        MellatraDomainContext.Default.JobServiceReports.Add(jobServiceReport);
        jobServiceReport.Job = job;

        return jobServiceReport;
    }

    /// <summary>
    /// Loads the report data from the server, attaches it to the shared domain context and re-reads
    /// the report there by id. JobServiceReport then points at the attached instance. It returns
    /// false and leaves the current report in place when the request returns null.
    /// </summary>
    private async Task<bool> RefreshJobServiceReport(Guid jobServiceReportId)
    {
        ShowBusyIndicator();
        var result = await JobServiceReportRequests.GetJobServiceReportData(jobServiceReportId);
        HideBusyIndicator();

        if (result == null)
            return false;

        result.AttachToDomainContext(MellatraDomainContext.Default);
        JobServiceReport = MellatraDomainContext.Default.JobServiceReports.FirstOrDefault(jsr => jsr.Id == jobServiceReportId);
        return true;
    }

    private async Task AutoPopulateReport()
    {
        // The helper fills the report from the job and returns the report to use from then on;
        // IsSoleTrader is passed through to it.
        var autoPopulateHelper = new JobServiceReportAutoPopulateHelper(JobServiceReport, IsSoleTrader);

        ShowBusyIndicator();
        var report = await autoPopulateHelper.AutoPopulateJobInfoToJobServiceReport();
        JobServiceReport = report;
        HideBusyIndicator();

        AutoPopulated = true;
    }

    #endregion

    #region Actions

    public async void Approve()
    {
        var confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.Approve);
        // Approval runs only after the user confirms and the save succeeds; the server's response
        // then replaces the report through DoApprove.
        var confirmed = await ConfirmAsync(confirmationMessage, MessageBoxButtons.YesNo);

        if (!confirmed)
            return;

        var success = await DoSave();

        if (!success)
            return;

        await DoApprove();
    }

    public async void Save()
    {
        // Closes the view when the save succeeds.
        await DoSave(true);
    }

    public async void Copy()
    {
        var saveSuccessful = await DoSave();

        if (!saveSuccessful)
            return;

        await DoCopy();
    }

    public async void Revise()
    {
        // A declined report is copied directly; any other report is first marked Cancelled and
        // saved, and the copy is made only if that save succeeds.
        if (JobServiceReport.Status == JobServiceReportStatus.Declined)
        {
            await DoCopy();
        }
        else
        {
            var confirmed = await ConfirmAsync(AppStrings.ReviseAndCancelJobServiceReportMessage, MessageBoxButtons.YesNo);
            if (!confirmed)
                return;

            JobServiceReport.Status = JobServiceReportStatus.Cancelled;

            var success = await DoSave();

            if (success)
                await DoCopy();
        }
    }

    public async void Delete()
    {
        await DoDelete();
    }

    public async void Cancel()
    {
        //if the job service report has not been saved, we need to free up the report number
        if (JobServiceReport.EntityState == EntityState.Added)
        {
            ShowBusyIndicator();
            await JobServiceReportRequests.RevertReportNumber(JobServiceReport.NumberSequence);
            HideBusyIndicator();
        }

        // Discards unsaved edits to the report and its related entities, then raises the job's
        // report-list change so bound lists refresh.
        MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

        Job?.RaisePropertyChanged(nameof(Job.JobServiceReports));
        CloseView();
    }

    public async void Preview()
    {
        var saveSuccessful = await DoSave();

        if (!saveSuccessful)
            return;

        // This view model is passed in as the download source; the preview deletes its document on
        // close, and emailing from it closes this view after a successful send.
        var previewDocument = new DocumentPreviewViewModel(CurrentWorkspace, AppStrings.JobServiceReportTitle, this)
        {
            DeleteDocumentOnClose = true,
            OnEmailDocument = () => Email(true)
        };
        previewDocument.PushViewOnToWorkspace();
        previewDocument.OpenDocument();
    }

    public async void Email(bool closeOnSuccess = false)
    {
        // The email dialog is shown only after a successful save, and closeOnSuccess closes this
        // view only when both the save and the email succeed.
        var success = await DoSave();
        if (success)
            success = await DoEmail();
        if (success && closeOnSuccess)
            CloseView();
    }

    private async Task<bool> DoEmail()
    {
        var emailParams = new JobServiceReportEmailParams(JobServiceReport.Id, "Job Service Report", JobServiceReport);

        // To
        var job = JobServiceReport.Job;
        var customer = job.Customer;
        var location = job.CustomerLocation;

        // The customer address, chosen with the job location, fills To only when it is non-empty.
        // The PDF is attached when either the system-wide or the customer's email mode is link and
        // PDF. Example: a report number of 42 gives a file name of 42_ followed by the localized
        // file name.
        var toEmailAddress = EmailHelper.GetToEmailAddress(customer, location);
        emailParams.ToOptions = EmailHelper.GetEmailToOptions(customer, location);
        if (!string.IsNullOrEmpty(toEmailAddress))
            emailParams.To = toEmailAddress;

        // File Attachment
        if (AppContext.Current.SystemOptions.EmailModeEnum == EmailModeType.LinkAndPdf || customer.JobServiceReportEmailMode == EmailModeType.LinkAndPdf)
            emailParams.Files.Add(new AttachmentParams
            {
                AttachmentId = JobServiceReport.Id,
                AttachmentType = AttachmentType.JobServiceReport,
                FileName = JobServiceReport.ReportNumber + "_" + AppStrings.JobServiceReportFileName,

            });

        // The dialog performs the send through the supplied delegate, and its result becomes this
        // method's result.
        var viewModel = AppContext.GetViewModel<EmailDialogViewModel>();
        viewModel.TextAssistantEntityType = EntityType.JobServiceReport;
        return await viewModel.SendEmailAsync(emailParams, async () => await _emailService.SendJobServiceReportAsync(emailParams));
    }

    protected IEnumerable<Entity> GetEntitiesToSave()
    {
        // Collects the report and its related entities that have pending changes, linking notes by
        // ReportId; ToList fixes a snapshot for each caller.
        return MellatraDomainContext.Default.GetRelatedDirtyEntities(JobServiceReport, nameof(JobServiceReportNoteEntity.ReportId)).ToList();
    }

    private async Task<bool> DoDelete()
    {
        // Child collections are removed before the report itself. The removal is submitted through
        // DoSave, which closes the view on success. On failure DoSave's conflict handling applies
        // and the job's list is not refreshed.
        MellatraDomainContext.Default.JobServiceReportNoteAttachments.RemoveAll(JobServiceReport.JobServiceReportNoteAttachments);
        MellatraDomainContext.Default.JobServiceReportNotes.RemoveAll(JobServiceReport.JobServiceReportNotes);
        MellatraDomainContext.Default.JobServiceReportTasks.RemoveAll(JobServiceReport.JobServiceReportTasks);
        MellatraDomainContext.Default.JobServiceReportTimesheets.RemoveAll(JobServiceReport.JobServiceReportTimesheets);
        MellatraDomainContext.Default.JobServiceReportCosts.RemoveAll(JobServiceReport.JobServiceReportCosts);

        MellatraDomainContext.Default.JobServiceReports.Remove(JobServiceReport);
        var success = await DoSave(true);

        if (!success)
            return false;

        Job.RaisePropertyChanged(nameof(Job.JobServiceReports));
        return true;
    }

    private async Task<bool> DoApprove()
    {
        // Follows the same reload pattern as RefreshJobServiceReport, but the server performs the
        // approval and returns the updated data.
        var jobServiceReportId = JobServiceReport.Id;
        ShowBusyIndicator();
        var result = await JobServiceReportRequests.Approve(jobServiceReportId);
        HideBusyIndicator();

        if (result == null)
            return false;

        result.AttachToDomainContext(MellatraDomainContext.Default);
        JobServiceReport = MellatraDomainContext.Default.JobServiceReports.FirstOrDefault(jsr => jsr.Id == jobServiceReportId);
        return true;
    }

    async Task<bool> DoSave(bool close = false)
    {
        // Tracker state is pushed into the source before the entities are gathered, so edits made
        // through it are included.
        Tracker?.RefreshSource();

        var success = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());
        if (success)
        {
            // Attachments queued by a copy are copied only after the new report has been
            // submitted.
            await CopyAttachments();

            if (close)
                CloseView();
        }
        else
        {
            // Only a failure with entity conflicts is handled here. A conflict marking the report
            // itself deleted closes the view, while other conflicts reload it.
            if (GetEntitiesToSave().Where(e => e.EntityConflict != null).Any())
            {
                var isJobServiceReportDeleted = JobServiceReport.EntityConflict != null && JobServiceReport.EntityConflict.IsDeleted;
                await HandleUpdateConflict(isJobServiceReportDeleted);
            }
        }

        return success;
    }

    async Task DoCopy()
    {
        // Saves the current report before copying it; a failed save leaves everything unchanged.
        if (!await DoSave())
            return;

        ShowBusyIndicator();
        var jsrCopyHelper = new JobServiceReportAutoPopulateHelper(JobServiceReport, IsSoleTrader);
        var result = await jsrCopyHelper.Copy();
        HideBusyIndicator();

        // The helper returns a new report plus the attachments to copy, and those are held until
        // the next successful DoSave. Both properties are raised by hand because their setters do
        // not notify.
        JobServiceReport = result.Report;
        _attachmentsToCopy = result.AttachmentsToCopy;

        Tracker = new JobServiceReportOverviewTracker(JobServiceReport);

        JobServiceReport.DocumentFormatChanged += () => Tracker?.RefreshList();

        RaisePropertyChanged(nameof(Tracker));
        RaisePropertyChanged(nameof(JobServiceReport));
    }

    /// <summary>
    /// Pending attachment copies from the last DoCopy; reset to null after they are sent so each
    /// batch is sent once.
    /// </summary>
    IEnumerable<JobServiceReportCopyAttachmentIdentifier> _attachmentsToCopy;
    private async Task CopyAttachments()
    {
        if (_attachmentsToCopy == null || !_attachmentsToCopy.Any())
            return;

        ShowBusyIndicator();
        await JobServiceReportRequests.CopyAttachments(_attachmentsToCopy);
        HideBusyIndicator();
        _attachmentsToCopy = null;
    }

    #endregion

    #region Options

    public void ShowOptions()
    {
        // Entries follow the report's Can* flags, with Preview, Open Customer and Help always
        // offered. Delete is offered only when the report is not in the Added state.
        var items = new ActionSheetItems(Workspace);
        items.Add(AppStrings.Preview, Preview, ActionSheetButtonType.Other);

        if (JobServiceReport.CanEmail)
        {
            items.Add(AppStrings.Email, () => Email(), ActionSheetButtonType.Other);
        }

        if (JobServiceReport.CanCancel)
        {
            items.Add(AppStrings.JobServiceReportCancel, () => ChangeReportStatus(JobServiceReportStatus.Cancelled), ActionSheetButtonType.Other);
        }
        if (JobServiceReport.CanResetToDraft)
        {
            items.Add(AppStrings.ResetStatusToDraft, () => ChangeReportStatus(JobServiceReportStatus.Draft), ActionSheetButtonType.Other);
        }

        if (JobServiceReport.CanCopy)
            items.Add(AppStrings.JobServiceReportCopy, Copy, ActionSheetButtonType.Other);
        items.Add(AppStrings.JobServiceReportOpenCustomer, OpenCustomer, ActionSheetButtonType.Other);

        if (JobServiceReport.CanRevise)
            items.Add(AppStrings.JobServiceReportRevise, Revise, ActionSheetButtonType.Other);

        items.AddHelp(ScreenName);

        if (JobServiceReport.EntityState != EntityState.Added)
            items.AddDelete(Delete);

        items.PresentActionSheet();
    }

    public void ShowResponseOptions()
    {
        var items = new ActionSheetItems(Workspace);

        // Both responses go through ChangeReportStatus, which asks for confirmation before saving.
        items.Add(AppStrings.JobServiceReportAccept, () => ChangeReportStatus(JobServiceReportStatus.Accepted), ActionSheetButtonType.Other);
        items.Add(AppStrings.JobServiceReportDecline, () => ChangeReportStatus(JobServiceReportStatus.Declined), ActionSheetButtonType.Other);

        items.PresentActionSheet();
    }

    private async void ChangeReportStatus(JobServiceReportStatus status)
    {
        // Accepting offers three outcomes: accept, accept and sign, or cancel. Accept and sign
        // hands over to signature capture and skips the rest of this method.
        if (status == JobServiceReportStatus.Accepted)
        {
            var confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.JobServiceReportAccept);

            var confirmResult = await ConfirmAsync(new ConfirmDialogData{
                Message = confirmationMessage,
                PositiveOptionText = AppStrings.JobServiceReportAccept,
                NeutralOptionText = AppStrings.JobServiceReportAcceptAndSign,
                NegativeOptionText = AppStrings.Cancel
            });

            switch (confirmResult)
            {
                case AlertDialogOptionResultType.Positive:
                    break;
                case AlertDialogOptionResultType.Neutral:
                    DoSignReport();
                    return;
                default:
                    return;
            }
        }
        else
        {
            // Other statuses get a yes/no prompt whose wording follows the target status; Draft
            // uses its own reset message.
            string confirmationMessage = null;
            switch (status)
            {
                case JobServiceReportStatus.AwaitingAcceptance:
                    confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.Approve.ToLower());
                    break;
                case JobServiceReportStatus.Declined:
                    confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.JobServiceReportDecline.ToLower());
                    break;
                case JobServiceReportStatus.Cancelled:
                    confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.JobServiceReportCancel.ToLower());
                    break;
                case JobServiceReportStatus.Draft:
                    confirmationMessage = AppStrings.JobServiceReportConfirmResetToDraftMessage;
                    break;
                default:
                    break;
            }

            var confirmed = await ConfirmAsync(confirmationMessage, MessageBoxButtons.YesNo);

            if (!confirmed)
                return;
        }

        // Accepting or declining records the customer name as the actioner and clears any
        // signature, but only when the job has a customer name.
        if (status == JobServiceReportStatus.Accepted || status == JobServiceReportStatus.Declined)
        {
            if (!string.IsNullOrEmpty(Job?.Customer?.CustomerName))
            {
                JobServiceReport.ActionedBy = Job?.Customer?.CustomerName;
                JobServiceReport.ActionedOn = DateTimeHelper.GetNow();
                JobServiceReport.HasSignature = false;
                JobServiceReport.SignatureData = null;
            }
        }

        if (JobServiceReport == null)
            return;

        // The new status is saved without closing the view.
        JobServiceReport.Status = status;
        await DoSave();
    }

    #endregion

    #region Sections

    public void NavigateToSection(JobServiceReportSectionType sectionType)
    {
        // Terms open read-only. The description is editable when the report allows updates and is
        // written back when editing ends. Other sections open an item list for the report.
        if (sectionType == JobServiceReportSectionType.Description || sectionType == JobServiceReportSectionType.Terms)
        {
            var textEditor = new RichTextEntryViewModel
            {
                TextAssistantEntityType = EntityType.JobServiceReport,
                TextAssistantTaskContext = TaskContext.Description,
                Text = sectionType == JobServiceReportSectionType.Description ? JobServiceReport.Description : JobServiceReport.Terms,
                IsEnabled = sectionType == JobServiceReportSectionType.Description && JobServiceReport.CanUpdate,
                Workspace = Workspace
            };
            textEditor.PushViewOnToWorkspace();
            textEditor.EditingEnded += (object sender, EventArgs args) =>
            {
                if (sectionType == JobServiceReportSectionType.Description)
                    JobServiceReport.Description = textEditor.Text;
            };
        }
        else
        {
            var detailViewModel = new JobServiceReportItemsListViewModel(Workspace, sectionType);
            detailViewModel.PresentView(JobServiceReport);
        }
    }

    #endregion

    #region Update Conflicts

    private async Task HandleUpdateConflict(bool isDeleted)
    {
        // Local changes are reverted first in both branches.
        MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

        if (isDeleted)
        {
            // For a deleted report the view is closed, if it is still in a workspace, before the
            // alert.
            if (CurrentWorkspace != null)
                CloseView();

            await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Reports));
        }
        else
        {
            // Otherwise the server copy is reloaded and the user is told of the conflict; the
            // alert is skipped if the reload fails.
            if (!await RefreshJobServiceReport(JobServiceReport.Id))
                return;

            await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.Reports));
        }
    }

    #endregion

    #region Sign Report

    public async Task SignReport()
    {
        var confirmationMessage = string.Format(AppStrings.JobServiceReportConfirmStatusChangeMessage, AppStrings.JobServiceReportAccept.ToLower());
        var confirmed = await ConfirmAsync(confirmationMessage, MessageBoxButtons.YesNo);

        if (!confirmed)
            return;

        // On iOS a short delay separates the confirmation dialog from the signature capture.
        if (Device.RuntimePlatform == DevicePlatform.iOS.ToString())
            await Task.Delay(500);

        DoSignReport();
    }

    public void DoSignReport()
    {
        // The default signer name falls back from site contact to job contact to customer contact
        // to customer name. Example: a job with no site contact but a job contact uses the job
        // contact.
        var request = new SignatureCaptureRequest
        {
            DefaultName = Job?.SiteContact ?? Job?.JobContact ?? Job?.Customer?.Contact ?? Job?.Customer?.CustomerName,
            SignedFunc = async response =>
            {
                await OnJobSheetSignedAsync(response.Name, response.SignatureData);
            }
        };
        _signatureCaptureService.CaptureSignature(request);
    }

    async Task OnJobSheetSignedAsync(string name, byte[] signatureData)
    {
        // The actioner, time, signature and Accepted status are set together and then saved.
        JobServiceReport.ActionedBy = name;
        JobServiceReport.ActionedOn = DateTimeHelper.GetNow();
        JobServiceReport.SignatureData = signatureData;
        JobServiceReport.HasSignature = true;
        JobServiceReport.Status = JobServiceReportStatus.Accepted;

        await DoSave();
    }

    #endregion

    #region Navigation

    public void NavigateToActivityLogView()
    {
        var viewModel = new ActivityLogViewModel(Workspace, JobServiceReport.Id, EntityType.JobServiceReport);
        viewModel.PushViewOnToWorkspace();
    }

    private async void OpenCustomer()
    {
        var success = await DoSave();
        if (!success)
            return;

        // A fresh empty collection is passed as the recently selected customers; the customer
        // opens only after the save succeeds.
        var lastSelectedCustomers = new FastObservableCollection<CustomerEntity>();
        var viewModel = new CustomerDetailViewModel(Workspace, lastSelectedCustomers);
        await viewModel.Edit(Job.Customer, true);
    }
    #endregion

    #region Printing
    public async Task<bool> DownloadDocumentToPath(string path)
    {
        // Downloads the printable report to path and shows progress on the main thread;
        // DownloadImageToPath does the same through the preview request.
        var result = await JobServiceReportRequests.Print(JobServiceReport.Id, path, progress =>
        {
            InvokeOnMainThread(() =>
            {
                ShowProgressIndicator(AppStrings.Loading, progress);
            });
        });
        return result;
    }

    #endregion

    #region Downloading Image to Path
    public async Task<bool> DownloadImageToPath(string path)
    {
        // Same flow as DownloadDocumentToPath, but it fetches the preview image instead of the
        // printable document.
        var result = await JobServiceReportRequests.Preview(JobServiceReport.Id, path, progress =>
        {
            InvokeOnMainThread(() =>
            {
                ShowProgressIndicator(AppStrings.Loading, progress);
            });
        });
        return result;
    }
    #endregion
}
