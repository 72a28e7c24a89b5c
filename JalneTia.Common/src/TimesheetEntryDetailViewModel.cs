/*
 * Holds one timesheet entry from the moment its detail view opens until it closes. AddNew and Edit
 * set the entry and push the view, and Done, Cancel, Delete or a dismissal end it. Done and Delete
 * submit through the shared domain context. Cancel and a dismissal undo edits by removing an added
 * entry or reverting an existing one. The Saved and Deleted callbacks run only after the view is
 * popped and the message is sent, so a caller such as a day summary can then update its own list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Timesheets;

namespace JalneTia
{
    /// <summary>
    /// Adds or edits one timesheet entry. From a job's detail the job is fixed and the staff member
    /// can be chosen; from the timesheets the job can be chosen and the staff member is fixed.
    /// A save is announced with a TimesheetEntrySavedMessage so the timesheet week reloads.
    /// </summary>
    public class TimesheetEntryDetailViewModel : ViewModel
    {
        /// <summary>
        /// Backing field for TimesheetEntry; SetProperty raises the change so bindings follow a new
        /// entry.
        /// </summary>
        private TimesheetEntryEntity _timesheetEntry;
        /// <summary>
        /// Stays null until a load returns a list, and that list is then reused for the life of
        /// this view model.
        /// </summary>
        private List<string> _recentNotes;

        public TimesheetEntryDetailViewModel()
        {
        }

        public TimesheetEntryDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public TimesheetEntryEntity TimesheetEntry
        {
            get => _timesheetEntry;
            private set => SetProperty(ref _timesheetEntry, value);
        }

        /// <summary>
        /// Set by each entry point before the view is pushed. AddNew with a date clears it, AddNew
        /// with a job sets it only for a non-null job, and Edit sets it to true by default.
        /// </summary>
        public bool IsJobDetail { get; private set; }

        /// <summary>
        /// True only for an entry not yet saved; false when no entry is set.
        /// </summary>
        public bool IsAdding => TimesheetEntry?.EntityState == EntityState.Added;

        /// <summary>
        /// Invoiced time is locked, since the invoice already charges for it.
        /// </summary>
        public bool CanUpdate => TimesheetEntry != null && TimesheetEntry.CanUpdate && TimesheetEntry.InvoicedStatus != InvoicedStatus.Invoiced;

        /// <summary>
        /// Cleared once the user picks an end time, so their choice is kept as the start moves.
        /// </summary>
        public bool EnableEndTimeAutoChanges { get; set; } = true;

        /// <summary>
        /// Saved runs after a successful submit, once the view is popped and the message is sent;
        /// Deleted runs likewise after a successful delete.
        /// </summary>
        public System.Action<TimesheetEntryEntity> Saved;
        public System.Action<TimesheetEntryEntity> Deleted;

        /// <summary>
        /// A new entry for the timesheets' own staff member, on the given day or today.
        /// </summary>
        public void AddNew(System.DateTime? date = null, StaffMemberEntity staffMember = null)
        {
            // Cleared so a reused view model does not keep the flag from an earlier AddNew(job) or
            // Edit.
            IsJobDetail = false;
            DoAddNew(null, date, staffMember);
        }

        public void AddNew(JobEntity job)
        {
            // A null job gives a plain new entry, as if opened from the timesheets.
            IsJobDetail = job != null;
            DoAddNew(job, null, null);
        }

        /// <summary>
        /// Works on the entry object itself, so edits stay on it until Done submits them or
        /// RevertChanges undoes them; the day summary passes false here.
        /// </summary>
        public void Edit(TimesheetEntryEntity timesheetEntry, bool isJobDetail = true)
        {
            IsJobDetail = isJobDetail;
            TimesheetEntry = timesheetEntry;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        private void DoAddNew(JobEntity job, System.DateTime? date, StaffMemberEntity staffMember)
        {
            var timesheetEntry = new TimesheetEntryEntity();
            // Work type and date are assigned after InitNewTimesheetEntry, so these are the values
            // the new entry keeps.
            TimesheetHelper.InitNewTimesheetEntry(timesheetEntry, staffMember ?? AppContext.Current.StaffMember, job);
            timesheetEntry.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;
            timesheetEntry.NullableDate = date ?? AppContext.Current.GetToday();
            TimesheetEntry = timesheetEntry;

            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public async void Done()
        {
            // An existing entry that can't be changed, for example invoiced time, has nothing to
            // save, so Done behaves as Cancel and reverts any edits.
            if (!CanUpdate && !IsAdding)
            {
                Cancel();
                return;
            }

            // On a validation failure the view stays open with the edits kept.
            if (!Validator.Validate(TimesheetEntry))
            {
                return;
            }

            // A failed submit also keeps the view and the edits, so the user can try again.
            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { TimesheetEntry }, AppStrings.Saving))
            {
                return;
            }

            PopViewFromWorkspace(TransitionAnimation.Slide);
            // GetService may return null; the message is then skipped, but the Saved callback
            // still runs.
            AppContext.GetService<IMessagingService>()?.Send(new TimesheetEntrySavedMessage { Id = TimesheetEntry.Id });
            Saved?.Invoke(TimesheetEntry);
        }

        public void Cancel()
        {
            // Revert first, while the entry is still held, then close the view.
            RevertChanges();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public async void Delete()
        {
            if (!await ConfirmAsync(AppStrings.DeleteTimesheetEntryConfirmMessage, MessageBoxButtons.YesNo))
            {
                return;
            }

            // Removing the entry from the context's set comes before the submit; if the submit
            // fails, RevertEntity is called on the entry and the view stays open.
            MellatraDomainContext.Default.TimesheetEntries.Remove(TimesheetEntry);
            if (!await MellatraDomainContext.Default.SubmitChanges(new Entity[] { TimesheetEntry }, AppStrings.Deleting))
            {
                MellatraDomainContext.Default.RevertEntity(TimesheetEntry);
                return;
            }

            PopViewFromWorkspace(TransitionAnimation.Slide);
            // The same saved message is sent for a delete, carrying the deleted entry's id, so
            // listeners reload the week.
            AppContext.GetService<IMessagingService>()?.Send(new TimesheetEntrySavedMessage { Id = TimesheetEntry.Id });
            Deleted?.Invoke(TimesheetEntry);
        }

        public async Task<IEnumerable> SearchForJob(string searchText)
        {
            return await SearchRequests.SearchForJob(searchText);
        }

        public void AddNewJob()
        {
            // An overdue subscription stops job creation before the quick setup opens.
            if (AlertIfCurrentCompanySubscriptionOverdue())
                return;

            // The callback puts the newly created job on this entry.
            new JobQuickSetupViewModel(CurrentWorkspace).AddNew(newJob => TimesheetEntry.Job = newJob);
        }

        public async Task<bool> AddNewStaffMember()
        {
            // Only a saved, non-null staff member replaces the entry's staff member; the result
            // tells the caller whether anything was saved.
            var (saved, staffMember) = await SettingsHelper.AddNewStaffMember(ScreenName, Workspace);
            if (saved && staffMember != null)
                TimesheetEntry.StaffMember = staffMember;
            return saved;
        }

        public async Task<bool> AddNewWorkType()
        {
            // The billing rate created here becomes the entry's work type under the same
            // conditions.
            var (saved, workType) = await SettingsHelper.AddNewBillingRate(Workspace);
            if (saved && workType != null)
                TimesheetEntry.WorkType = workType;
            return saved;
        }

        public async void ShowRecentNotes()
        {
            // Recent notes load once; a failed load is tried again next time.
            if (_recentNotes == null)
            {
                ShowBusyIndicator();
                _recentNotes = await TimesheetRequests.GetRecentTimesheetNotes();
                HideBusyIndicator();

                if (_recentNotes == null)
                {
                    return;
                }
            }

            // The selection starts empty each time, and only the first selected note is used.
            new SelectItemViewModel<string>(CurrentWorkspace)
            {
                ShowNoItemsCaption = true,
                NoItemsCaption = AppStrings.NoRecentNotes
            }.BeginSelectItems(() => _recentNotes, new List<string>(), AppStrings.RecentNotes, null, selectedNotes =>
            {
                var selectedNote = selectedNotes.FirstOrDefault();
                if (selectedNote == null)
                {
                    return;
                }

                // A chosen note is appended after a space; for example, "Fixed tap" plus "Tested"
                // gives "Fixed tap Tested".
                TimesheetEntry.Notes = string.IsNullOrEmpty(TimesheetEntry.Notes) ? selectedNote : $"{TimesheetEntry.Notes} {selectedNote}";
            });
        }

        /// <summary>
        /// An added entry is removed from the set because it has no saved state to go back to; an
        /// existing entry is reverted through the domain context.
        /// </summary>
        private void RevertChanges()
        {
            if (TimesheetEntry == null)
                return;

            if (TimesheetEntry.EntityState == EntityState.Added)
                MellatraDomainContext.Default.TimesheetEntries.Remove(TimesheetEntry);
            else
                MellatraDomainContext.Default.RevertEntity(TimesheetEntry);
        }

        /// <summary>
        /// A request coming from this view model leaves the entry alone, and a clean entry needs no
        /// revert; the dismissal itself is always allowed.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            // Leaving another way drops the unsaved entry or edits.
            if (requestor != this && TimesheetEntry?.IsDirty == true)
                RevertChanges();

            return true;
        }
    }
}
