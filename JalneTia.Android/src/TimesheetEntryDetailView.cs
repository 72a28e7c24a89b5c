/*
 * Builds the add/edit form for one timesheet entry. The toolbar buttons depend on whether the
 * entry is opened from a job, whether it is new and whether it may be changed. Below it is a
 * one-section table whose fields are bound by LegacyBindings to paths under the view model's
 * TimesheetEntry. Which fields appear is decided once, at build time, from the view model's flags,
 * the current staff member's role permissions and the system options. Inside a job the staff
 * member is chosen and no job field is shown; outside a job the job is picked instead. Every
 * button, search and add action calls back into the view model.
 */
namespace JalneTia
{

    public class TimesheetEntryDetailView: ToolBarTableView<TimesheetEntryDetailViewModel>
    {
        public TimesheetEntryDetailView(MainActivity mainActivity, TimesheetEntryDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Time;

            // Inside a job, users who are neither adding nor allowed to update get only a Back
            // button; everyone else, and every entry opened outside a job, gets Cancel and Save.
            if (ViewModel.IsJobDetail)
            {
                if (ViewModel.IsAdding || ViewModel.CanUpdate)
                {
                    var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
                    toolBar.LeftView = cancelButton;
                    var doneButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Done()).SetAutomationIdForView("Done");
                    toolBar.RightView = doneButton;
                }
                else
                {
                    // The Back button still calls Cancel and keeps the "Cancel" automation id, so
                    // both ways of leaving reach the same view model method.
                    var cancelButton = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
                    toolBar.LeftView = cancelButton;
                }
            }
            else
            {
                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
                toolBar.LeftView = cancelButton;
                var doneButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Done()).SetAutomationIdForView("Done");
                toolBar.RightView = doneButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // All fields go into this single section, in the order they are added below.
            var section = new TableViewSection(base.Context);
            tableView.Sections.Add(section);

            if (ViewModel.IsJobDetail)
            {
                // Only roles that can dispatch jobs may choose whose time this is; other roles see
                // the staff member's name as disabled text.
                if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
                {
                    var staff = new ListPickList(Context, AppStrings.StaffMember).SetAutomationIdForView("StaffMember");
                    // Offers active staff who are not partner staff, plus the entry's current
                    // staff member even when that person is partner staff, so an existing
                    // assignment still appears among the choices.
                    staff.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveStaffMembers.Where(s => s.IsPartnerStaff == false || s.Id == ViewModel.TimesheetEntry?.StaffMemberId);
                    staff.Hint = AppStrings.Required;
                    staff.DisplayPath = "FullName";
                    staff.LegacyBindings.Add("SelectedItem", ViewModel, "TimesheetEntry.StaffMember"); 
                    staff.IsEnabled = ViewModel.CanUpdate;

                    // Adding a staff member from here needs the separate staff-settings permission
                    // on top of dispatch rights.
                    if (AppContext.Current.StaffMember.Role.CanAccessStaffSettings)
                    {
                        staff.IsAddButtonVisible = true;
                        staff.AddButtonClick = async (sender, e) =>
                        {
                            // The picker is refreshed only when the view model reports that a
                            // staff member was added.
                            var success = await ViewModel.AddNewStaffMember();
                            if (success)
                                staff.Refresh();
                        };
                    }

                    section.Add(staff);
                }
                else
                {
                    var staff = new ListLabelledTextView(Context, AppStrings.StaffMember).SetAutomationIdForView("StaffMember");
                    staff.IsEnabled = false;
                    staff.LegacyBindings.Add("Text", ViewModel, "TimesheetEntry.StaffMember.FullName");
                    section.Add(staff);
                }
            }

            var datepicker = new ListDatePicker(Context, AppStrings.Date).SetAutomationIdForView("Date");

            datepicker.Hint = AppStrings.Required;
            // Unlike the other fields, the date is bound to the TimesheetEntry object held at this
            // moment rather than through a path on the view model.
            datepicker.LegacyBindings.Add("Value", ViewModel.TimesheetEntry, "NullableDate");
            datepicker.IsEnabled = ViewModel.CanUpdate;

            section.Add(datepicker);

            // The system option picks the entry mode: a single duration picker, or separate start
            // and end times.
            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                //times
                var duration = new ListTimePicker(Context, AppStrings.Duration).SetAutomationIdForView("Duration");
                // The duration is entered as a time of day through TimeOfDay, so the 24-hour clock
                // is forced; 1 hour 30 minutes shows as 01:30 rather than 1:30 AM.
                duration.Is24Hour = true;
                duration.Format = DateTimeFormat.HoursAndMinutes;
                duration.Hint = AppStrings.Required;
                // Starts one hour after the value GetToday returns; if that is midnight, the
                // picker opens at 01:00, read as a one-hour duration.
                duration.DefaultValue = AppContext.Current.GetToday().AddHours(1);
                duration.LegacyBindings.Add("TimeOfDay", ViewModel, "TimesheetEntry.DurationTimeSpan");
                duration.IsEnabled = ViewModel.CanUpdate;
                section.Add(duration);
            }
            else
            {
                var startTime = new ListTimePicker(Context, AppStrings.StartTime).SetAutomationIdForView("StartTime");
                startTime.Hint = AppStrings.Required;
                startTime.LegacyBindings.Add("Value", ViewModel, "TimesheetEntry.NullableStartTime");
                startTime.IsEnabled = ViewModel.CanUpdate;
                //make sure no seconds are used
                startTime.DefaultValue = DateTimeHelper.RemoveMinutesAndSeconds(startTime.DefaultValue);
                // Start and end times follow DateTimeHelper.Use24Hour, unlike the duration picker,
                // which is always 24-hour.
                startTime.Is24Hour = DateTimeHelper.Use24Hour;
                section.Add(startTime);

                var endTime = new ListTimePicker(Context, AppStrings.EndTime).SetAutomationIdForView("EndTime");
                endTime.Hint = AppStrings.Required;
                endTime.LegacyBindings.Add("Value", ViewModel, "TimesheetEntry.NullableEndTime");
                endTime.IsEnabled = ViewModel.CanUpdate;
                // The end picker's default follows the entry's SuggestedEndTime, and this binding
                // is also made against the entry object held now.
                endTime.LegacyBindings.Add("DefaultValue", ViewModel.TimesheetEntry, "SuggestedEndTime");
                // Any time picked in this dialog clears EnableEndTimeAutoChanges on the view
                // model; nothing in this view sets it back to true.
                endTime.OnValueChanged += delegate (object sender, Android.App.TimePickerDialog.TimeSetEventArgs args)
                {
                    ViewModel.EnableEndTimeAutoChanges = false;
                };
                endTime.Is24Hour = DateTimeHelper.Use24Hour;
                section.Add(endTime);
            }




            // Outside job detail the job is chosen here and is optional; inside job detail no job
            // field is shown.
            if (!ViewModel.IsJobDetail)
            {
                var job = new ListSearchablePickList(Context, AppStrings.Job).SetAutomationIdForView("Job");
                job.DisplayPath = "JobNumber";
                job.Hint = AppStrings.Optional;
                job.SearchHint = AppStrings.SearchForJob;
                job.NoItemsHint = AppStrings.JobNotFound;
                job.IsNoItemsHintVisible = true;
                job.ListViewItemViewType = typeof(JobListStatusView);
                job.IsAddButtonVisible = true;
                job.IsEnabled = ViewModel.CanUpdate;
                // A search runs only when the picker supplies a callback, and the view model's
                // results are handed back through that callback once the search completes.
                job.Search += async (s, e) =>
                {
                    if (e.Callback != null)
                    {
                        var jobs = await ViewModel.SearchForJob(e.SearchText);
                        e.Callback(jobs);
                    }
                };
                // The picker is popped from the workspace first, and then the view model starts
                // adding a job; nothing in this handler selects the new job.
                job.AddButtonClick += (a, b) =>
                {
                    job.PopFromWorkspace();
                    ViewModel.AddNewJob();
                };
                job.LegacyBindings.Add("SelectedItem", ViewModel, "TimesheetEntry.Job");
                section.Add(job);
            }

            // Task choices come from the selected job. ItemsSource and IsVisible are both bound
            // through TimesheetEntry.Job, so the list follows whichever job is picked and the
            // field hides when HasTasks is false. AllowUnselect lets the task be cleared.
            var task = new ListPickList(Context, AppStrings.JobTask).SetAutomationIdForView("JobTask");
            task.Hint = AppStrings.Optional;
            task.AllowUnselect = true;
            task.DisplayPath = "DisplayName";
            task.LegacyBindings.Add("ItemsSource", ViewModel, "TimesheetEntry.Job.JobTasks");
            task.LegacyBindings.Add("SelectedItem", ViewModel, "TimesheetEntry.JobTask");
            task.LegacyBindings.Add("IsVisible", ViewModel, "TimesheetEntry.Job.HasTasks");
            task.IsEnabled = ViewModel.CanUpdate;
            section.Add(task);

            // The automation id is "BillingRate" rather than "WorkType", and UI tests find this
            // field by that id.
            var workType = new ListPickList(Context, AppStrings.WorkType).SetAutomationIdForView("BillingRate");
            workType.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes;
            workType.Hint = AppStrings.Required;
            workType.DisplayPath = "Name";
            workType.LegacyBindings.Add("SelectedItem", ViewModel, "TimesheetEntry.WorkType");
            workType.IsEnabled = ViewModel.CanUpdate;

            // Adding work types needs the general settings permission, which is checked separately
            // from the staff-settings permission above.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                // The list is refreshed only when the view model reports that a work type was
                // added.
                workType.AddButtonClick = async (sender, args) =>
                {
                    var success = await ViewModel.AddNewWorkType();
                    if (success)
                        workType.Refresh();
                };
            }
            section.Add(workType);

            var notes = new ListLabelledEditText(Context, AppStrings.Notes).SetAutomationIdForView("Notes");
            notes.Hint = AppStrings.Optional;
            notes.IsMultiline = true;
            notes.EntrySize = MultilineEntrySize.Medium;
            notes.Orientation = Orientation.Vertical;
            notes.IsEnabled = ViewModel.CanUpdate;
            notes.LegacyBindings.Add("Text", ViewModel, "TimesheetEntry.Notes");
            section.Add(notes);

            // Recent notes are offered only when the entry can be updated; tapping the row hands
            // over to the view model.
            if (ViewModel.CanUpdate)
            {
                var recentNotes = new ListTextView(Context, AppStrings.RecentNotes).SetAutomationIdForView("RecentNotes");
                recentNotes.RightItemAccessoryType = ListItemAccessoryType.Arrow;
                recentNotes.ItemClick += (a, b) => ViewModel.ShowRecentNotes();
                section.Add(recentNotes);
            }

            // Delete appears only for an existing entry that the user may change, since a new
            // entry has nothing stored to delete.
            if (!ViewModel.IsAdding && ViewModel.CanUpdate)
            {
                var delete = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete()).SetAutomationIdForView("Delete");
                section.Add(delete);
            }
        }
    }
}
