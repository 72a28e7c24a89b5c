/*
 * Drives the screen for one job held in the shared MellatraDomainContext.Default. Edit,
 * ShowJobForNotification and the AddNew family fetch or create the job, and Open sets BaseEntity,
 * pushes the view and refreshes every job-bound property through RaiseJobChanged. Child records
 * such as tasks, staff links, materials, other costs and timesheet entries are made as new
 * entities, added to the context's sets and joined to Job, but they are not submitted here. The
 * timer actions differ: they submit their own entity lists at once and revert them when that
 * submit fails. Most actions that open another screen first call EnsureChangesAreSaved, which
 * saves only when HaveUnsavedChanges reports pending edits.
 */
using System.Collections;
using System.Windows.Input;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Jobs;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one job with its tasks, staff, materials, notes, timers and the quotes,
    /// invoices and purchases made for it: loads it through JobRequests, creates new ones (blank,
    /// from a template or at an address), and saves everything related by JobId as one unit.
    /// </summary>
    public class JobDetailViewModel : DetailBaseViewModel<JobEntity>
    {
        /// <summary>
        /// Handed to JobRequests.CreateNewJob twice, once cast as a customer and once as a quote,
        /// so only a CustomerEntity or an EstimateEntity has any effect there; any other type gives
        /// null for both.
        /// </summary>
        private readonly Entity _parent;
        /// <summary>
        /// Read only by CopyFromWrappedAction, and only when the action's Entity is an
        /// EnquiryEntity.
        /// </summary>
        private readonly IActionable _wrappedAction;
        /// <summary>
        /// Stored by every Edit call and read by Open: true pushes the view with a slide animation,
        /// false pushes it with no animation argument.
        /// </summary>
        private bool _saveRevertInCurrentWorkspace;

        /// <summary>
        /// Raised only after a stopped timer and its removal have been submitted successfully and
        /// the job's timesheet entries have been refreshed.
        /// </summary>
        public event EventHandler TimerStopped;
        /// <summary>
        /// Raised by ShowJobForNotification just before the named note is opened for editing.
        /// </summary>
        public event EventHandler GoToJobNotes;

        /// <summary>
        /// jobs is the list this detail keeps in step: Open inserts a new job at its head, and
        /// GetJobDetail removes a job the server no longer returns. entity is the parent passed on
        /// to CreateNewJob.
        /// </summary>
        public JobDetailViewModel(IWorkspace workspace, FastObservableCollection<JobEntity> jobs = null, Entity entity = null)
            : base(workspace, jobs, nameof(JobTaskEntity.JobId), MellatraDomainContext.Default.Jobs)
        {
            _parent = entity;
            AddQuickNoteCommand = new Command(AddNewJobNote);
        }

        /// <summary>
        /// Starts from an empty job list with the customer as the parent, so a job created here is
        /// linked to that customer and inserted into a list that no other screen holds.
        /// </summary>
        public JobDetailViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
            : this(workspace, new FastObservableCollection<JobEntity>(), customer)
        {
            _wrappedAction = wrappedAction;
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        public JobEntity Job => BaseEntity;

        public static TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        public IEnumerable<JobStatusEntity> JobStatuses => MellatraDomainContext.Default.JobStatuses;

        public bool ShouldShowBanner { get; set; }

        public ICommand AddQuickNoteCommand { get; }

        /// <summary>
        /// False while no job is loaded, so bindings can read it before Open has run.
        /// </summary>
        public bool CanAddNewItemFromTemplate => Job != null && Job.CanUpdate;

        /// <summary>
        /// Needs an updatable job and also a role that can access purchases, so it can be false
        /// even when CanAddNewItemFromTemplate is true.
        /// </summary>
        public bool CanUploadBillFile => Job != null && Job.CanUpdate && AppContext.Current.StaffMember.Role.CanAccessPurchases;

        /// <summary>
        /// True when any assigned staff member is of the Connection type, the same people
        /// ShareJobDetails sends to; false when no job is loaded.
        /// </summary>
        public bool HasConnectionTypeJobStaffMembers => Job?.JobStaffMembers.Any(jsm => jsm.StaffMember?.Type == StaffMemberType.Connection) ?? false;

        public string ShareJobDetailButtonCaption => AppStrings.ShareJobDetails;

        #region Timers

        /// <summary>
        /// The current user's timer on this job, matched by staff member. A paused timer still
        /// counts, which is why the stop, pause and resume buttons are told apart by IsPaused; when
        /// several timers match, the first one is taken.
        /// </summary>
        private JobTimerEntity RunningTimer => Job?.JobTimers.FirstOrDefault(jt => jt.StaffMember == AppContext.Current.StaffMember);

        /// <summary>
        /// A job still in Added state cannot start a timer, and the start button is hidden while
        /// the user already has a timer on the job, paused or not.
        /// </summary>
        public bool IsStartTimerButtonVisible => Job != null && Job.EntityState != EntityState.Added && RunningTimer == null;

        public bool IsStopTimerButtonVisible => RunningTimer != null;

        public bool IsPauseTimerButtonVisible => RunningTimer != null && !RunningTimer.IsPaused;

        public bool IsResumeTimerButtonVisible => RunningTimer != null && RunningTimer.IsPaused;

        /// <summary>
        /// Refreshes all four button states and then raises Saved, so every timer change, and every
        /// RaiseJobChanged (which calls this), reaches listeners of the Saved event.
        /// </summary>
        private void RaiseTimerChanged()
        {
            RaisePropertyChanged(nameof(IsStartTimerButtonVisible));
            RaisePropertyChanged(nameof(IsStopTimerButtonVisible));
            RaisePropertyChanged(nameof(IsPauseTimerButtonVisible));
            RaisePropertyChanged(nameof(IsResumeTimerButtonVisible));
            RaiseSaved(this, EventArgs.Empty);
        }

        /// <summary>
        /// An unsaved job is saved first and nothing starts if that save fails; the callback
        /// refreshes the buttons whatever value its started argument carries.
        /// </summary>
        public async void StartTimer()
        {
            if (!await EnsureChangesAreSaved())
                return;

            new JobTimerViewModel(CurrentWorkspace).AddNew(Job, started => RaiseTimerChanged());
        }

        /// <summary>
        /// Stopping books the time since the last start or resume as a timesheet entry and removes
        /// the timer; both are saved together.
        /// </summary>
        public async void StopTimer()
        {
            var timer = RunningTimer;
            if (timer == null)
                return;

            // The timer goes into the submit list even though it is being removed, so its removal
            // and the new timesheet entry are submitted, or reverted, together.
            var entities = new List<Entity> { timer };
            // A paused timer gets no new entry here, because PauseTimer has already booked the
            // time up to the pause and nothing has run since.
            if (!timer.IsPaused)
                entities.Add(CreateTimesheetEntryFromTimer(timer));

            MellatraDomainContext.Default.JobTimers.Remove(timer);

            // On failure the removal and any new entry are reverted and the buttons refreshed; the
            // notification is not stopped and TimerStopped is not raised.
            if (!await MellatraDomainContext.Default.SubmitChanges(entities))
            {
                MellatraDomainContext.Default.RevertEntities(entities);
                RaiseTimerChanged();
                return;
            }

            // The device notification for this job's timer is stopped only once the server has
            // accepted the change.
            AppContext.GetService<IJobTimerLocalNotificationService>().StopTimer(Job.Id);
            Job.RaiseTimesheetEntriesChanged();
            RaiseTimerChanged();
            TimerStopped?.Invoke(this, EventArgs.Empty);
        }

        public async void PauseTimer()
        {
            var timer = RunningTimer;
            if (timer == null || timer.IsPaused)
                return;

            // The entry is made before IsPaused is set, spanning from the timer's StartTime to
            // now; ResumeTimer then moves StartTime forward so the paused gap is never booked.
            var entry = CreateTimesheetEntryFromTimer(timer);
            timer.IsPaused = true;

            // On failure both the timer and the entry are reverted; the notifications below still
            // run so the buttons follow the reverted state.
            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { timer, entry }))
            {
                MellatraDomainContext.Default.RevertEntities(new Entity[] { timer, entry });
            }

            Job.RaiseTimesheetEntriesChanged();
            RaiseTimerChanged();
        }

        public async void ResumeTimer()
        {
            var timer = RunningTimer;
            if (timer == null || !timer.IsPaused)
                return;

            timer.IsPaused = false;
            // Example: started 09:00, paused 10:30 (entry 09:00–10:30), resumed 11:00 sets
            // StartTime to 11:00, and stopping at 12:00 books 11:00–12:00, leaving out
            // 10:30–11:00.
            timer.StartTime = AppContext.Current.GetNow();

            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { timer }))
            {
                // Only the timer was changed, so only it is reverted; the buttons are refreshed
                // either way.
                MellatraDomainContext.Default.RevertEntity(timer);
            }

            RaiseTimerChanged();
        }

        /// <summary>
        /// The entry is added to the context set first and its fields filled after, ending at the
        /// current time given by AppContext.
        /// </summary>
        private static TimesheetEntryEntity CreateTimesheetEntryFromTimer(JobTimerEntity timer)
        {
            var entry = new TimesheetEntryEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.TimesheetEntries.Add(entry);
            entry.JobTask = timer.JobTask;
            entry.WorkType = timer.WorkType;
            entry.StaffMember = timer.StaffMember;
            entry.Notes = timer.Notes;
            entry.SetStartAndEnd(timer.StartTime, AppContext.Current.GetNow());
            // Joined to the job last: the job's timesheet list sorts its entries by staff member and start.
            entry.Job = timer.Job;
            return entry;
        }

        #endregion

        #region Load and create

        /// <summary>
        /// Returns null and opens nothing when CreateNewJob yields no job; otherwise the enquiry
        /// fields are copied before Open, so the first property notifications already carry them.
        /// </summary>
        public async Task<JobEntity> AddNew()
        {
            // The as-casts pass the parent as a customer or as a quote; a parent of another type,
            // or none, passes null for both.
            var job = await JobRequests.CreateNewJob(_parent as CustomerEntity, _parent as EstimateEntity);
            if (job == null)
                return null;

            CopyFromWrappedAction(job);
            Open(job);
            return job;
        }

        public async Task AddNewAtAddress(GeoAddress address)
        {
            var job = await AddNew();
            // The address is applied after the job has been opened and pushed; a null address
            // leaves whatever address CreateNewJob gave the job.
            if (job != null && address != null)
                job.GeoAddress = address;
        }

        /// <summary>
        /// Creates the job, then lets the user pick a template that is applied to it.
        /// </summary>
        public async void AddNewFromTemplate()
        {
            var job = await AddNew();
            if (job == null)
                return;

            // The job already exists and is open, so the template selector works on that job;
            // RaiseJobChanged runs only when the selector raises TemplateSelected.
            var selector = new ItemTemplateSelectorViewModel<JobTemplateEntity, JobEntity>(CurrentWorkspace, job, true);
            selector.TemplateSelected += _ => RaiseJobChanged();
            selector.SelectTemplate();
        }

        /// <summary>
        /// An enquiry being copied to a job hands over its description, location and contact.
        /// </summary>
        private void CopyFromWrappedAction(JobEntity job)
        {
            // The pattern match also covers a null action or a null Entity, which leave the job as
            // created.
            if (_wrappedAction?.Entity is not EnquiryEntity enquiry)
                return;

            job.Description = enquiry.Description;
            job.SiteAddress = enquiry.Location;
            job.JobContact = enquiry.Name;
            job.JobContactPhoneNumber = enquiry.Phone;
        }

        /// <summary>
        /// The flag is stored before any await so that Open, reached later, uses this call's value.
        /// With getJobDetail false the job is opened as given, as the master-detail job list does
        /// for its first row.
        /// </summary>
        public async Task Edit(JobEntity job, bool getJobDetail = true, bool recalculateTax = false, bool saveRevertInCurrentWorkspace = false)
        {
            _saveRevertInCurrentWorkspace = saveRevertInCurrentWorkspace;

            // A failed or abandoned fetch returns before Open, so nothing is pushed and
            // EndLoadingAnalytics is not called.
            if (getJobDetail && !await GetJobDetail(job))
                return;

            // The materials keep their own prices: only their totals, which take the tax off, are worked out again.
            if (recalculateTax)
                foreach (var jobProduct in job.JobProducts)
                    jobProduct.CalcTotals();

            Open(job);
            EndLoadingAnalytics();
        }

        /// <summary>
        /// Opens the job a notification is about, and its note when one is named. Returns false
        /// when the job could not be loaded.
        /// </summary>
        public async Task<bool> ShowJobForNotification(JobEntity job, Guid? jobNoteId)
        {
            // Unlike Edit, the detail is always fetched; false here means nothing was opened.
            if (!await GetJobDetail(job))
                return false;

            Open(job);

            // The note is looked up in the loaded job, so a null id or an id not among its notes
            // just shows the job.
            var jobNote = jobNoteId == null ? null : Job.JobNotes.FirstOrDefault(n => n.Id == jobNoteId);
            if (jobNote != null)
            {
                GoToJobNotes?.Invoke(this, EventArgs.Empty);
                EditJobNote(jobNote);
            }

            return true;
        }

        private async Task<bool> GetJobDetail(JobEntity job)
        {
            // The busy indicator is hidden on every path that follows the request, including the
            // early return when a login screen is on top.
            ShowBusyIndicator();
            var jobDetail = await JobRequests.GetJobDetail(job.Id);

            // A login screen that came up during the request abandons the load quietly.
            if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
            {
                HideBusyIndicator();
                return false;
            }

            HideBusyIndicator();

            // A null detail is reported with the deleted-object message, and the job is dropped
            // from the list so it is not shown again.
            if (jobDetail == null)
            {
                await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Job));
                BaseEntityList?.Remove(job);
                return false;
            }

            // The fetched detail is attached to the shared context; callers then open the job
            // object they passed in, not jobDetail.
            jobDetail.AttachToDomainContext(MellatraDomainContext.Default);
            return true;
        }

        private void Open(JobEntity job)
        {
            BaseEntity = job;
            // Only a job in Added state that the list does not yet contain is inserted, at index
            // 0, so reopening a new job does not add it twice and edited jobs are never inserted.
            if (job.EntityState == EntityState.Added && BaseEntityList != null && !BaseEntityList.Contains(job))
                BaseEntityList.Insert(0, job);

            if (_saveRevertInCurrentWorkspace)
                PushViewOnToWorkspace(TransitionAnimation.Slide);
            else
                PushViewOnToWorkspace();

            // Raises every job-bound property, and through RaiseTimerChanged also the Saved event.
            RaiseJobChanged();
        }

        private void RaiseJobChanged()
        {
            RaisePropertyChanged(nameof(Job));
            RaisePropertyChanged(nameof(CanAddNewItemFromTemplate));
            RaisePropertyChanged(nameof(CanUploadBillFile));
            RaisePropertyChanged(nameof(HasConnectionTypeJobStaffMembers));
            RaiseTimerChanged();
        }

        public override void ReloadModel()
        {
            // The returned task is discarded, so a reload is fire-and-forget; because Edit is
            // called with its defaults, it also resets the slide flag to false and fetches the
            // detail again.
            _ = Edit(Job);
        }

        #endregion

        #region Save, cancel and delete

        /// <summary>
        /// async void: callers cannot await it, and the busy indicator stays up until the job
        /// number has been returned.
        /// </summary>
        public async void Cancel()
        {
            ShowBusyIndicator(AppStrings.Cancelling);

            // A new job has already taken a number, which is handed back before it is dropped.
            var isAdd = Job.EntityState == EntityState.Added;
            // The job is checked before anything is reverted, because RevertEntities may change
            // its state.
            if (isAdd)
            {
                BaseEntityList?.Remove(Job);
                await JobRequests.ReturnJobNumber(Job);
            }

            // Every entity from GetEntitiesToSave is reverted, for new and existing jobs alike.
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            // A new job always closes its view; an existing one closes only when
            // PopViewFromWorkspaceWhenDone is set.
            if (PopViewFromWorkspaceWhenDone || isAdd)
                CloseView(TransitionAnimation.Slide);

            HideBusyIndicator();
            // Cancelled is raised last, after the view may already have been closed.
            RaiseCancelled(this, EventArgs.Empty);
        }

        /// <summary>
        /// A saved job is announced (JobSavedMessage), so the map can refresh its pin; the bill lines
        /// copied to its costs are saved with their copied mark (and their bills' copied state).
        /// </summary>
        public override async Task<bool> Save(bool close, string savedMessage)
        {
            // The base save runs first; the bill lines are submitted and the message sent only
            // when it succeeds.
            var isSaved = await base.Save(close, savedMessage);
            if (isSaved)
            {
                // Costs not copied from a bill have a null SupplierInvoiceLine, which the
                // null-safe IsDirty test drops along with lines that have no changes.
                var copiedLines = Job.JobProducts.Select(jp => jp.SupplierInvoiceLine).Concat(Job.JobMiscCosts.Select(jmc => jmc.SupplierInvoiceLine))
                    .Where(line => line?.IsDirty == true).ToList();
                // Example: two dirty lines on one dirty bill submit three entities, since Distinct
                // keeps the bill once. If this submit fails, the message below is still sent but
                // false is returned.
                if (copiedLines.Count > 0)
                    isSaved = await MellatraDomainContext.Default.SubmitChanges(copiedLines.Concat<Entity>(copiedLines.Select(line => line.SupplierInvoice).Where(bill => bill?.IsDirty == true).Distinct()));
                // The null-conditional call sends nothing when GetService returns null.
                AppContext.GetService<IMessagingService>()?.Send(new JobSavedMessage { JobId = Job.Id });
            }
            return isSaved;
        }

        /// <summary>
        /// Returns true at once when nothing is pending; otherwise it returns the result of a save
        /// that keeps the view open.
        /// </summary>
        private async Task<bool> EnsureChangesAreSaved()
        {
            return !HaveUnsavedChanges() || await Save(false, AppStrings.SaveComplete);
        }

        /// <summary>
        /// Each collection is copied by ToList before the removals, so the loop does not walk a
        /// collection that the removals may change. Task staff links come before tasks and note
        /// attachments before notes, children before their parents.
        /// </summary>
        public override void DeleteRelatedEntities()
        {
            var context = MellatraDomainContext.Default;
            Job.JobTaskStaffMembers.ToList().ForEach(e => context.JobTaskStaffMembers.Remove(e));
            Job.JobTasks.ToList().ForEach(e => context.JobTasks.Remove(e));
            Job.JobStaffMembers.ToList().ForEach(e => context.JobStaffMembers.Remove(e));
            Job.JobProducts.ToList().ForEach(e => context.JobProducts.Remove(e));
            Job.JobMiscCosts.ToList().ForEach(e => context.JobMiscCosts.Remove(e));
            Job.JobNoteAttachments.ToList().ForEach(e => context.JobNoteAttachments.Remove(e));
            Job.JobNotes.ToList().ForEach(e => context.JobNotes.Remove(e));
            Job.JobTimers.ToList().ForEach(e => context.JobTimers.Remove(e));
        }

        public async void ShowOptions()
        {
            if (!await CheckAccountNotOverdueAsync())
                return;

            var items = new ActionSheetItems(CurrentWorkspace);
            // Print and activity log are offered only for a job not in Added state.
            if (Job.EntityState != EntityState.Added)
            {
                items.Add(AppStrings.Print, PrintJobsheetReport, ActionSheetButtonType.Other);
                items.Add(AppStrings.ActivityLog, ViewActivityLog, ActionSheetButtonType.Other);
            }

            // Scheduling and deleting both need the dispatch permission; deleting also needs an
            // updatable job.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
                items.Add(AppStrings.ScheduleAppointment, OpenScheduler, ActionSheetButtonType.Other);

            items.AddHelp(ScreenName);
            if (Job.CanUpdate && AppContext.Current.StaffMember.Role.CanDispatchJobs)
                items.AddDelete(Delete);
            items.PresentActionSheet();
        }

        public async void PrintJobsheetReport()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // Example: job number 1042 is downloaded to 1042.pdf in the app's cache directory and
            // previewed from there.
            var filePath = Path.Combine(FileSystem.CacheDirectory, $"{Job.JobNumber}.pdf");
            ShowBusyIndicator();
            var downloaded = await JobRequests.DownloadFile(JobRequests.OperationNames.PrintJobsheetReport, filePath, Job.Id);
            HideBusyIndicator();

            // A failed download shows an error and no preview.
            if (!downloaded)
            {
                await AlertAsync(AppStrings.ErrorTitle, AppStrings.AttachmentError);
                return;
            }

            ServiceManager.Current.DocumentViewerService.PresentDocumentViewerPreview(filePath, true);
        }

        public async Task ShareJobDetails()
        {
            // Only Connection-type staff with a non-empty email are included; the request is sent
            // even when none qualify.
            var emailAddresses = Job.JobStaffMembers.Where(jsm => jsm.StaffMember?.Type == StaffMemberType.Connection)
                .Select(jsm => jsm.StaffMember.Email).Where(e => !string.IsNullOrEmpty(e)).ToArray();

            ShowBusyIndicator();
            var shared = await JobRequests.ShareJobDetails(Job.Id, emailAddresses);
            HideBusyIndicator();

            // Only success is reported to the user; a failed share shows nothing here.
            if (shared)
                ShowInfoBar(AppStrings.JobDetailsShared);
        }

        public async void ViewActivityLog()
        {
            var viewModel = new ActivityLogViewModel(CurrentWorkspace, Job.Id, EntityType.Job);
            viewModel.PushViewOnToWorkspace();
            await viewModel.LoadData();
        }

        public void EditCustomInformation()
        {
            // The callback writes all four custom fields back at once, whatever the editor
            // returns.
            new CustomInformationViewModel(CurrentWorkspace, (custom1, custom2, custom3, custom4) =>
            {
                Job.Custom1 = custom1;
                Job.Custom2 = custom2;
                Job.Custom3 = custom3;
                Job.Custom4 = custom4;
            }).Edit(Job.CanUpdate, Job.Custom1, Job.Custom2, Job.Custom3, Job.Custom4);
        }

        #endregion

        #region Customer, address and contact

        public async void SearchForCustomer(string searchText, Action<IEnumerable> callback)
        {
            // The callback receives the results once the request finishes; a null callback
            // discards them.
            callback?.Invoke(await SearchRequests.SearchForCustomer(searchText));
        }

        public void AddNewCustomer(string customerName = null)
        {
            new CustomerQuickSetupViewModel(CurrentWorkspace).AddNew(customer =>
            {
                // A cancelled setup yields null and leaves the job unchanged; otherwise the job
                // also takes the customer's tax method and physical address.
                if (customer == null)
                    return;

                Job.Customer = customer;
                Job.TaxCalculationMethodId = customer.TaxCalculationMethodId;
                Job.SetAddressToCustomerPhysicalAddress();
            }, customerName);
        }

        public void AddNewCustomerLocation()
        {
            // With no customer set, no location screen is opened.
            if (Job.Customer == null)
                return;

            new CustomerLocationDetailViewModel(CurrentWorkspace, false, Job.Customer).AddNew();
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        public async void SelectJobAddressAsync()
        {
            var location = await new SelectJobAddressViewModel(CurrentWorkspace).SelectAddressAsync(Job);
            // A null result means nothing was picked and the job keeps its address.
            if (location == null)
                return;

            // A customer site carries its own address; any other choice clears the site.
            Job.CustomerLocation = location.CustomerLocation;
            Job.GeoAddress = location.GeoAddress;
        }

        public void SelectPricingLevel()
        {
            SettingsHelper.SelectPricingLevel(CurrentWorkspace, Job.PriceGroup, priceGroup =>
            {
                Job.PriceGroup = priceGroup;
                // Prices are refreshed right after the new price group is set, so the materials
                // follow the chosen level.
                Job.RefreshJobProductPrices();
            });
        }

        public async void GetDirectionsToJob()
        {
            // An unsaved job is saved before directions are requested, and nothing happens when
            // that save fails.
            if (!await EnsureChangesAreSaved())
                return;

            // Without coordinates the address text is used; with neither the user is told.
            if (Job.HasLocation)
                ServiceManager.NavigationService.GetDirectionsToLocation(Job.GeoAddress.Location, Job.SiteAddress);
            else if (!string.IsNullOrEmpty(Job.SiteAddress))
                ServiceManager.NavigationService.GetDirectionsToLocation(Job.SiteAddress);
            else
                await AlertAsync(AppStrings.GetDirectionsJobNoAddressMessage);
        }

        public async void NewEmail()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // Marking as sent and picking an email template are both turned off for job emails;
            // the recipient choices come from the customer and the job's customer location.
            var emailParams = new EmailParams(null, Job)
            {
                ToOptions = EmailHelper.GetEmailToOptions(Job.Customer, Job.CustomerLocation),
                IsMarkAsSentVisible = false,
                MarkAsSent = false,
                AllowSelectEmailTemplate = false
            };
            // The To field is filled only when the job has a customer email; otherwise it stays as
            // EmailParams sets it.
            if (!string.IsNullOrEmpty(Job.CustomerEmail))
                emailParams.To = Job.CustomerEmail;

            var emailService = AppContext.GetService<JalneTia.Common.Application.Email.Interfaces.IEmailService>();
            // The dialog receives the send call as a delegate, so sending happens only when the
            // dialog invokes it.
            await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, () => emailService.SendEmailAsync(emailParams));
        }

        public List<(string Title, string Value, Func<Task<string>> ValueFromAsync)> GetTemplateOptions()
        {
            // The staff member's full name and the company name joined by " - ", shared by all
            // four messages.
            var userAndCompany = $"{AppContext.Current.StaffMember.FullName} - {AppContext.Current.CompanyInfo.CompanyName}";
            // Each option carries either a fixed Value or a ValueFromAsync producer, never both;
            // ShowMessagingOptions uses the producer when there is one.
            return new()
            {
                (AppStrings.OnMyWayTitle, null, async () =>
                {
                    var onMyWayMessage = string.Format(AppStrings.OnMyWayMessage, userAndCompany);
                    // Without an address no travel time is looked up.
                    if (string.IsNullOrEmpty(Job.SiteAddress))
                        return onMyWayMessage;

                    ShowBusyIndicator();
                    // When no travel time comes back, the message without a time is kept.
                    var timeToDestination = await GeoHelper.GetTimeToDestinationString(Job.SiteAddress);
                    if (!string.IsNullOrEmpty(timeToDestination))
                        onMyWayMessage = string.Format(AppStrings.OnMyWayTimeMessage, timeToDestination, userAndCompany);
                    HideBusyIndicator();
                    return onMyWayMessage;
                }),
                (AppStrings.RunningLateTitle, string.Format(AppStrings.RunningLateMessage, userAndCompany), null),
                (AppStrings.ArrivedTitle, string.Format(AppStrings.ArrivedMessage, userAndCompany), null),
                (AppStrings.FinishedTitle, string.Format(AppStrings.FinishedMessage, userAndCompany), null)
            };
        }

        public void ShowMessagingOptions()
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            foreach (var templateOption in GetTemplateOptions())
            {
                // foreach gives each pass its own templateOption, so each button captures its own
                // option.
                items.Add(templateOption.Title, async () =>
                {
                    var message = templateOption.ValueFromAsync != null ? await templateOption.ValueFromAsync() : templateOption.Value;
                    // The message goes to the job's primary mobile number; the last button below
                    // sends no preset message.
                    SendTextMessage(Job.PrimaryMobileNumber, message);
                }, ActionSheetButtonType.Other);
            }

            items.Add(AppStrings.SendTextMessage, () => SendTextMessage(Job.PrimaryMobileNumber), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        public void ShowCallingOptions()
        {
            // The number is read once, when the sheet is built, and that value is used in both the
            // title and the call.
            var number = Job.PrimaryPhoneNumber;
            new ActionSheetItems(CurrentWorkspace, string.Format(AppStrings.CallPhoneNumberTitle, number), async () =>
            {
                if (!ServiceManager.Current.PhoneService.MakePhoneCall(number))
                    await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }, ActionSheetButtonType.Other).PresentActionSheet();
        }

        private async void SendTextMessage(string phoneNumber, string message = null)
        {
            // An alert is shown when the phone service reports it could not open a text message.
            if (!ServiceManager.Current.PhoneService.SendTextMessage(phoneNumber, message))
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
        }

        #endregion

        #region Staff and tasks

        public void SelectStaff()
        {
            // The current assignees serve both as the preselection and as input to the list of
            // candidates offered.
            var selectedStaffMembers = Job.JobStaffMembers.Select(jsm => jsm.StaffMember).ToList();

            var destinationViewModel = new SelectStaffAndConnectionsViewModel(CurrentWorkspace);
            destinationViewModel.OriginScreenName = ScreenName;
            destinationViewModel.BeginSelectItems(
                () => JobHelper.GetStaffMembersToSelectForJobAssignees(selectedStaffMembers),
                selectedStaffMembers,
                JobHelper.GetStaffMemberPickerTitle(),
                nameof(StaffMemberEntity.FullName),
                SelectStaffCompleted);
        }

        /// <summary>
        /// Staff still holding tasks on the job cannot be unassigned; otherwise the links follow
        /// the selection and the status moves on to assigned.
        /// </summary>
        private async void SelectStaffCompleted(IEnumerable<StaffMemberEntity> staffMembers)
        {
            // Built once so that the Contains checks below do not enumerate staffMembers again.
            var selected = staffMembers.ToList();

            // The first dropped staff member who still has tasks on the job stops the whole
            // change: nothing is removed or added.
            foreach (var jobStaffMember in Job.JobStaffMembers.Where(jsm => !selected.Contains(jsm.StaffMember)).ToList())
            {
                var tasks = Job.JobTaskStaffMembers.Where(jtsm => jtsm.StaffMember == jobStaffMember.StaffMember).Select(jtsm => jtsm.JobTask).ToList();
                if (tasks.Any())
                {
                    var tasksList = StringHelper.GetNewLineSeparatedString(tasks.Select(t => t.DisplayName)).Trim();
                    await AlertAsync(string.Format(AppStrings.CannotUnassignJobTemplateBecauseOfAssignedTasks, jobStaffMember.StaffMember.FullName, tasksList));
                    return;
                }
            }

            // Reached only when no dropped staff member holds a task, so these removals leave no
            // task assignment without a job link.
            foreach (var jobStaffMember in Job.JobStaffMembers.Where(jsm => !selected.Contains(jsm.StaffMember)).ToList())
                MellatraDomainContext.Default.JobStaffMembers.Remove(jobStaffMember);

            // Only newly selected staff get a link, so existing links, and their ids, are kept.
            foreach (var staffMember in selected.Where(s => !Job.JobStaffMembers.Any(jsm => jsm.StaffMember == s)))
                AddJobStaffMember(staffMember);

            Job.UpdateJobStatusForAssignedOrScheduled();
            Job.RaiseStaffCaptionChanged();
            RaisePropertyChanged(nameof(HasConnectionTypeJobStaffMembers));
        }

        private void AddJobStaffMember(StaffMemberEntity staffMember)
        {
            // The link is added to the context before it is joined to the job and the staff
            // member.
            var jobStaffMember = new JobStaffMemberEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobStaffMembers.Add(jobStaffMember);
            jobStaffMember.Job = Job;
            jobStaffMember.StaffMember = staffMember;
        }

        public void AddNewJobTask()
        {
            var jobTask = new JobTaskEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTasks.Add(jobTask);
            jobTask.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTask.CreatedOn = AppContext.Current.GetNow();
            jobTask.Job = Job;
            // A new task starts with an estimated cost of zero.
            jobTask.EstimatedCost = 0;
            // Example: existing sort orders 1, 2 and 5 give the new task 6.
            jobTask.SortOrder = Job.JobTasks.Select(jt => jt.SortOrder).DefaultIfEmpty().Max() + 1;
            // Raised before the task editor opens, so the job's task list already shows the new
            // task.
            Job.RaiseTasksChanged();

            var destinationViewModel = new JobTaskDetailViewModel(CurrentWorkspace) { IsNew = true };
            // Runs on each Edited raise, so staff assigned to the new task are also linked to the
            // job.
            destinationViewModel.Edited += (sender, args) => AddJobStaffMembersForJobTask(jobTask);
            destinationViewModel.Edit(jobTask);
        }

        public void EditJobTask(JobTaskEntity jobTask)
        {
            var destinationViewModel = new JobTaskDetailViewModel(CurrentWorkspace);
            // Edits to an existing task likewise add any newly assigned staff to the job.
            destinationViewModel.Edited += (sender, args) => AddJobStaffMembersForJobTask(jobTask);
            destinationViewModel.Deleted += (sender, args) =>
            {
                // Costs outlive a deleted task; only their link to it is cleared.
                jobTask.JobProducts.ToList().ForEach(jp => jp.JobTask = null);
                jobTask.JobMiscCosts.ToList().ForEach(jmc => jmc.JobTask = null);
            };
            destinationViewModel.Edit(jobTask);
        }

        /// <summary>
        /// Anyone assigned to a task must also be assigned to the job.
        /// </summary>
        private void AddJobStaffMembersForJobTask(JobTaskEntity jobTask)
        {
            foreach (var staffMember in jobTask.JobTaskStaffMembers.Select(jtsm => jtsm.StaffMember).ToList())
            {
                // Staff already on the job are skipped, so repeated edits add no duplicate links.
                if (!Job.JobStaffMembers.Any(jsm => jsm.StaffMember == staffMember))
                    AddJobStaffMember(staffMember);
            }

            // The status update and staff caption run after every edit, even when nobody was
            // added.
            Job.UpdateJobStatusForAssignedOrScheduled();
            Job.RaiseStaffCaptionChanged();
        }

        #endregion

        #region Materials

        public void AddNewJobProduct()
        {
            new JobProductDetailViewModel(CurrentWorkspace).AddNew(Job);
        }

        public void EditJobProduct(JobProductEntity jobProduct)
        {
            new JobProductDetailViewModel(CurrentWorkspace).Edit(jobProduct);
        }

        public void AddNewJobMiscCost()
        {
            new JobMiscCostDetailViewModel(CurrentWorkspace).AddNew(Job);
        }

        public void EditJobMiscCost(JobMiscCostEntity jobMiscCost)
        {
            new JobMiscCostDetailViewModel(CurrentWorkspace).Edit(jobMiscCost);
        }

        /// <summary>
        /// The picked quote's labour lines become tasks of the job, in the quote's order, each
        /// estimated at the line's cost.
        /// </summary>
        public void SelectEstimateAndCopyToTasks()
        {
            var copyParams = new EstimateCopyToJobTasksParams(Job);
            // The callback runs when the picker closes; no confirmation, no picked quote, or a
            // failed line load copies nothing.
            new EstimateCopyToJobTasksParamsViewModel().Edit(copyParams, async done =>
            {
                if (!done || copyParams.Estimate == null || !await LoadEstimateLines(copyParams.Estimate))
                    return;

                // Lines with CostType 2 that are not declined optional items are copied, ordered
                // by their SortOrder.
                foreach (var line in copyParams.Estimate.EstimateLines.Where(el => el.CostType == 2 && !el.IsInOptionalSectionAndIsDeclined).OrderBy(el => el.SortOrder))
                {
                    var jobTask = new JobTaskEntity { Id = Guid.NewGuid() };
                    MellatraDomainContext.Default.JobTasks.Add(jobTask);
                    jobTask.CreatedBy = AppContext.Current.StaffMember.FullName;
                    jobTask.CreatedOn = AppContext.Current.GetNow();
                    jobTask.Job = Job;
                    jobTask.DisplayName = line.Description;
                    // The task takes the line's description as its name and the line's cost amount
                    // as its estimate.
                    jobTask.EstimatedCost = line.CostAmount;
                    // Recomputed for each line after the task has been joined to the job, rather
                    // than once before the loop.
                    jobTask.SortOrder = Job.JobTasks.Select(jt => jt.SortOrder).DefaultIfEmpty().Max() + 1;
                }

                Job.RaiseTasksChanged();
            });
        }

        /// <summary>
        /// The picked quote's product lines become job materials and its misc lines other costs.
        /// </summary>
        public void SelectEstimateAndCopyToMaterials()
        {
            var copyParams = new EstimateCopyToJobMaterialsParams(Job);
            new EstimateCopyToJobMaterialsParamsViewModel().Edit(copyParams, async done =>
            {
                if (!done || copyParams.Estimate == null || !await LoadEstimateLines(copyParams.Estimate))
                    return;

                // Only CostType 1 lines with a product and CostType 3 lines are copied; any other
                // line is skipped.
                foreach (var line in copyParams.Estimate.EstimateLines.Where(el => !el.IsInOptionalSectionAndIsDeclined).OrderBy(el => el.SortOrder))
                {
                    if (line.CostType == 1 && line.Product != null)
                    {
                        var jobProduct = new JobProductEntity { Id = Guid.NewGuid() };
                        MellatraDomainContext.Default.JobProducts.Add(jobProduct);
                        jobProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
                        jobProduct.CreatedOn = AppContext.Current.GetNow();
                        jobProduct.Job = Job;
                        jobProduct.Product = line.Product;
                        jobProduct.Quantity = line.Quantity;
                        // Materials take the quote's quantity and unit price; other costs also
                        // take the line's unit cost and tax rate.
                        jobProduct.UnitPrice = line.UnitPrice;
                        jobProduct.SortOrder = Job.JobProducts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
                    }
                    else if (line.CostType == 3)
                    {
                        var jobMiscCost = new JobMiscCostEntity { Id = Guid.NewGuid() };
                        MellatraDomainContext.Default.JobMiscCosts.Add(jobMiscCost);
                        jobMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
                        jobMiscCost.CreatedOn = AppContext.Current.GetNow();
                        jobMiscCost.Job = Job;
                        jobMiscCost.Description = line.Description;
                        jobMiscCost.Quantity = line.Quantity;
                        jobMiscCost.Cost = line.UnitCost;
                        jobMiscCost.UnitPrice = line.UnitPrice;
                        jobMiscCost.TaxRate = line.TaxRate;
                        jobMiscCost.SortOrder = Job.JobMiscCosts.Select(jmc => jmc.SortOrder).DefaultIfEmpty().Max() + 1;
                    }
                }

                // Raised once after all lines are copied, not once per line.
                Job.RaiseMaterialsTotalsChanged();
            });
        }

        /// <summary>
        /// The job loads its quotes without their lines: the picked quote's are fetched before they are copied.
        /// </summary>
        private async Task<bool> LoadEstimateLines(EstimateEntity estimate)
        {
            ShowBusyIndicator();
            var data = await EstimateRequests.GetEstimateDetail(estimate);
            HideBusyIndicator();
            // The detail is attached only when the fetch returned something; null returns false,
            // and the callers then copy nothing.
            data?.AttachToDomainContext(MellatraDomainContext.Default);
            return data != null;
        }

        /// <summary>
        /// The picked bill lines become job materials (product lines) and other costs (the rest),
        /// each linked to its bill line and costed at its discounted price, which is then marked copied;
        /// other costs are priced at that cost plus the markup (a fraction).
        /// </summary>
        public async void SelectSupplierInvoiceAndCopyToMaterials()
        {
            var copyParams = new SupplierInvoiceCopyToJobMaterialsParams(Job);
            // Stops when the selector reports that no bill was chosen.
            if (!await new SelectSupplierInvoiceToJobViewModel(copyParams) { Workspace = CurrentWorkspace }.SelectSupplierInvoice())
                return;

            // Lines are copied in their bill's sort order, each marked CopiedToCost, which Save
            // later submits along with its bill.
            foreach (var line in copyParams.SupplierInvoiceLinesToCopy.OrderBy(sil => sil.SortOrder))
            {
                if (line.Product != null)
                {
                    var jobProduct = new JobProductEntity { Id = Guid.NewGuid() };
                    MellatraDomainContext.Default.JobProducts.Add(jobProduct);
                    jobProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
                    jobProduct.CreatedOn = AppContext.Current.GetNow();
                    jobProduct.Job = Job;
                    jobProduct.Product = line.Product;
                    jobProduct.Description = line.Description;
                    jobProduct.Quantity = line.Quantity;
                    // Example: a unit price of 20 less a unit discount of 2 gives a unit cost of
                    // 18.
                    jobProduct.ProductUnitCost = line.UnitPrice - line.UnitDiscount;
                    jobProduct.SupplierInvoiceLine = line;
                    jobProduct.CostIncurredDate = copyParams.CostIncurredDate;
                    jobProduct.SortOrder = Job.JobProducts.Select(jp => jp.SortOrder).DefaultIfEmpty().Max() + 1;
                }
                else
                {
                    var jobMiscCost = new JobMiscCostEntity { Id = Guid.NewGuid() };
                    MellatraDomainContext.Default.JobMiscCosts.Add(jobMiscCost);
                    jobMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
                    jobMiscCost.CreatedOn = AppContext.Current.GetNow();
                    jobMiscCost.Job = Job;
                    jobMiscCost.Description = line.Description;
                    jobMiscCost.Quantity = line.Quantity;
                    jobMiscCost.Cost = line.UnitPrice - line.UnitDiscount;
                    // Example: a cost of 18 with a markup of 0.25 gives a unit price of 18 × 1.25
                    // = 22.5.
                    jobMiscCost.UnitPrice = jobMiscCost.Cost * (1 + copyParams.MiscellaneousLinesMarkupPercentage);
                    jobMiscCost.TaxRate = line.TaxRate;
                    jobMiscCost.SupplierInvoiceLine = line;
                    jobMiscCost.CostIncurredDate = copyParams.CostIncurredDate;
                    jobMiscCost.SortOrder = Job.JobMiscCosts.Select(jmc => jmc.SortOrder).DefaultIfEmpty().Max() + 1;
                }
                // Set on product and other-cost lines alike, after the cost has been created.
                line.CopiedToCost = true;
            }

            // Raised once after every line is copied.
            Job.RaiseMaterialsTotalsChanged();
        }

        #endregion

        #region Notes, forms, service reports and timesheets

        public void AddNewJobNote()
        {
            new JobNoteDetailViewModel(CurrentWorkspace).AddNew(Job);
        }

        public void EditJobNote(JobNoteEntity jobNote)
        {
            new JobNoteDetailViewModel(CurrentWorkspace).Edit(jobNote);
        }

        public async void AddNewForm()
        {
            if (!await EnsureChangesAreSaved())
                return;

            // The form starts from a template the user picks from the company's list.
            var templates = AppContext.Current.StartUpDataHelper.StartupData.FormTemplateList;
            var items = new ActionSheetItems(CurrentWorkspace);
            // One button per template from the startup data; when the list is empty the sheet
            // shows no template buttons.
            foreach (var template in templates)
            {
                items.Add(template.FormTemplateName, async () =>
                {
                    var viewModel = new FormOverviewViewModel(CurrentWorkspace);
                    // The form screen is pushed only when CreateNewForm reports success.
                    if (await viewModel.CreateNewForm(template.FormTemplateId, Job))
                        viewModel.PushViewOnToWorkspace();
                }, ActionSheetButtonType.Other);
            }
            items.PresentActionSheet(AppStrings.AddNewForm);
        }

        public async void EditForm(FormEntity form)
        {
            var viewModel = new FormOverviewViewModel(CurrentWorkspace, form);
            // The form screen is pushed only after the form has loaded.
            if (await viewModel.LoadForm())
                viewModel.PushViewOnToWorkspace();
        }

        public async void AddNewJobServiceReport()
        {
            // A service report is started only once any pending job edits have been saved.
            if (!await EnsureChangesAreSaved())
                return;

            await new JobServiceReportOverviewViewModel(CurrentWorkspace).PresentView(Job);
        }

        public async void EditJobServiceReport(JobServiceReportEntity jobServiceReport)
        {
            await new JobServiceReportOverviewViewModel(CurrentWorkspace).PresentView(Job, jobServiceReport);
        }

        public async void AddNewTimesheetEntry()
        {
            // A new timesheet entry is offered only once EnsureChangesAreSaved succeeds.
            if (!await EnsureChangesAreSaved())
                return;

            new TimesheetEntryDetailViewModel(CurrentWorkspace).AddNew(Job);
        }

        public void EditTimesheetEntry(TimesheetEntryEntity timesheetEntry)
        {
            new TimesheetEntryDetailViewModel(CurrentWorkspace).Edit(timesheetEntry);
        }

        #endregion

        #region Scheduler

        public async void OpenScheduler()
        {
            // The scheduler opens only after pending job edits have been saved.
            if (!await EnsureChangesAreSaved())
                return;

            await new SchedulerViewModel(CurrentWorkspace, Job).OpenSchedulerAsync();
        }

        public async void OpenSchedulerAtScheduleItem(ScheduleItemEntity scheduleItem)
        {
            if (!await EnsureChangesAreSaved())
                return;

            await new SchedulerViewModel(CurrentWorkspace, Job).OpenAtScheduleItemAsync(scheduleItem);
        }

        #endregion

        #region Quotes, invoices and purchases

        public async void EditEstimate(EstimateEntity estimate)
        {
            // Each quote, invoice and purchase screen below gets a fresh empty list and this job
            // as its parent, after pending job edits are saved.
            if (!await EnsureChangesAreSaved())
                return;

            await new EstimateDetailViewModel(CurrentWorkspace, new FastObservableCollection<EstimateEntity>(), Job).Edit(estimate);
        }

        public async void AddNewEstimate()
        {
            // Creating stops when the subscription-overdue alert is shown; editing existing items
            // skips that check.
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new EstimateDetailViewModel(CurrentWorkspace, new FastObservableCollection<EstimateEntity>(), Job).AddNew();
        }

        public async void AddNewEstimateFromTemplate()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new EstimateDetailViewModel(CurrentWorkspace, new FastObservableCollection<EstimateEntity>(), Job).AddNewFromTemplate();
        }

        public async void EditInvoice(InvoiceEntity invoice)
        {
            if (!await EnsureChangesAreSaved())
                return;

            await new InvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<InvoiceEntity>(), Job).Edit(invoice);
        }

        public async void AddNewInvoice()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new InvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<InvoiceEntity>(), Job).AddNew();
        }

        public async void AddNewInvoiceFromTemplate()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new InvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<InvoiceEntity>(), Job).AddNewFromTemplate();
        }

        public async void EditPurchaseOrder(PurchaseOrderEntity purchaseOrder)
        {
            if (!await EnsureChangesAreSaved())
                return;

            await new PurchaseOrderDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>(), Job).Edit(purchaseOrder);
        }

        public async void AddNewPurchaseOrder()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new PurchaseOrderDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>(), Job).AddNew();
        }

        public async void EditSupplierInvoice(SupplierInvoiceEntity supplierInvoice)
        {
            if (!await EnsureChangesAreSaved())
                return;

            await new SupplierInvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>(), Job).Edit(supplierInvoice);
        }

        public async void AddNewSupplierInvoice()
        {
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new SupplierInvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>(), Job).AddNew();
        }

        /// <summary>
        /// A bill is entered as a new supplier invoice for the job.
        /// </summary>
        public async void UploadBill()
        {
            // Same steps as AddNewSupplierInvoice: save pending edits, check the subscription,
            // then open a new supplier invoice for this job.
            if (!await EnsureChangesAreSaved() || AlertIfCurrentCompanySubscriptionOverdue())
                return;

            await new SupplierInvoiceDetailViewModel(CurrentWorkspace, new FastObservableCollection<Entity>(), Job).AddNew();
        }

        #endregion
    }
}
