using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// One staff member's entries for one day, with the day's total. Added, moved and deleted
    /// entries are applied to the summary straight away.
    /// </summary>
    public class TimesheetsDaySummaryViewModel : ViewModel
    {
        public TimesheetsDaySummaryViewModel(IWorkspace workspace, TimesheetDaySummary daySummary) : base(workspace)
        {
            DaySummary = daySummary;
        }

        public TimesheetDaySummary DaySummary { get; }

        public virtual bool UseTransitionAnimations => true;

        public virtual bool ClearWorkspaceBeforePushingView => false;

        public override void PushViewOnToWorkspace()
        {
            var animation = UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None;

            // When the workspace refuses to clear, the day is not shown.
            if (ClearWorkspaceBeforePushingView && !Workspace.ClearViews(this))
                return;

            PushViewOnToWorkspace(animation);
        }

        public void AddNewTimesheetEntry()
        {
            var viewModel = CreateDetailViewModel();
            viewModel.AddNew(DaySummary.Date, DaySummary.StaffMember);
        }

        public void EditTimesheetEntry(TimesheetEntryEntity timesheetEntry)
        {
            CreateDetailViewModel().Edit(timesheetEntry, false);
        }

        private TimesheetEntryDetailViewModel CreateDetailViewModel()
        {
            return new TimesheetEntryDetailViewModel(CurrentWorkspace ?? Workspace)
            {
                Saved = OnTimesheetEntrySaved,
                Deleted = entry =>
                {
                    DaySummary.TimesheetEntries.Remove(entry);
                    DaySummary.Update();
                }
            };
        }

        /// <summary>
        /// An entry whose date was changed to another day leaves this day.
        /// </summary>
        private void OnTimesheetEntrySaved(TimesheetEntryEntity entry)
        {
            var belongsHere = entry.StartTime.Date == DaySummary.Date.Date && entry.StaffMemberId == DaySummary.StaffMember?.Id;
            if (belongsHere && !DaySummary.TimesheetEntries.Contains(entry))
                DaySummary.TimesheetEntries.Add(entry);
            else if (!belongsHere)
                DaySummary.TimesheetEntries.Remove(entry);

            DaySummary.Update();
        }
    }
}
