/*
 * Builds the edit screen for one timesheet entry as a toolbar and a single table section whose
 * rows bind to paths under the view model's TimesheetEntry. Two facts drive the layout. One is
 * whether the view model has a Job, meaning the screen was opened from a job. The other is whether
 * the entry's EntityState is New. A single flag, built from the job's update permission and the
 * current staff member's role, disables the editing rows and hides the recent-notes and delete
 * rows. Toolbar buttons, add buttons, search and row taps all call into the view model.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class TimesheetEntryDetailView : ToolBarTableView<TimesheetEntryDetailViewModel>
    {
        public TimesheetEntryDetailView(MainActivity mainActivity, TimesheetEntryDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// Picks buttons for three cases. From a job with a new entity, it shows a cancel or remove
        /// button plus done. From a job with an existing entity, it shows only back. Without a job,
        /// it shows cancel and save, whatever the entity state.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.Time;

            var fromJob = ViewModel.Job != null;
            var isNew = ViewModel.TimesheetEntry.EntityState == EntityState.New;

            if (fromJob)
            {
                if (isNew)
                {
                    // ViewModel.IsNew is checked separately from the entity state. An entity in
                    // the New state whose view model reports IsNew false gets a grey Remove button
                    // instead of Cancel, but both buttons call ViewModel.Cancel.
                    var leftView = ViewModel.IsNew
                        ? new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel())
                        : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => ViewModel.Cancel());
                    toolBar.LeftView = leftView;

                    var rightView = new ToolBarButton(Context, SystemButtonType.Done, ()=> ViewModel.Done());
                    toolBar.RightView = rightView;
                }
                else
                {
                    var leftView = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                    toolBar.LeftView = leftView;
                }
            }
            else
            {
                var leftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
                toolBar.LeftView = leftView;

                var rightView = new ToolBarButton(Context,SystemButtonType.Save, () => ViewModel.Done());
                toolBar.RightView = rightView;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // These are the same two flags as in InitializeToolBar, computed again from the
            // current view model.
            var fromJob = ViewModel.Job != null;
            var isNew = ViewModel.TimesheetEntry.EntityState == EntityState.New;

            // True when the entry has no job or its job allows updates, and the current staff
            // member can dispatch jobs or owns the entry. For example, a staff member who cannot
            // dispatch and opens a colleague's entry on an updatable job gets false. Every editing
            // row is then disabled, and the recent-notes and delete rows are left out.
            var displayObjectsCanUpdate = (ViewModel.TimesheetEntry.Job == null || ViewModel.TimesheetEntry.Job.CanUpdate) && (AppContext.Current.StaffMember.Role.CanDispatchJobs || ViewModel.TimesheetEntry.StaffMember == AppContext.Current.StaffMember);

            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // The staff row appears only when opened from a job. Dispatchers get a picker over the
            // active staff members; everyone else gets a disabled label showing the entry's staff
            // member name.
            if (fromJob)
            {
                if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
                {
                    var staffMemberList = new ListPickList(Context, AppStrings.StaffMember);
                    staffMemberList.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveStaffMembers;
                    staffMemberList.Hint = AppStrings.Required;
                    staffMemberList.DisplayPath = "FullName";
                    staffMemberList.Bindings.Add("SelectedItem", ViewModel, "TimesheetEntry.StaffMember");
                    staffMemberList.IsEnabled = displayObjectsCanUpdate;

                    // The add button needs the separate staff-settings permission. The list is
                    // refreshed only when AddNewStaffMember completes with true.
                    if (AppContext.Current.StaffMember.Role.CanAccessStaffSettings)
                    {
                        staffMemberList.IsAddButtonVisible = true;
                        staffMemberList.AddButtonClick = async (sender, e) =>
                        {
                            if (await ViewModel.AddNewStaffMember())
                            {
                                staffMemberList.Refresh();
                            }
                        };
                    }

                    section.Add(staffMemberList);
                }
                else
                {
                    var labelTextView = new ListLabelledTextView(Context, AppStrings.StaffMember);
                    labelTextView.IsEnabled = false;
                    labelTextView.Bindings.Add("Text", ViewModel, "TimesheetEntry.StaffMember.FullName");
                    section.Add(labelTextView);
                }
            }

            // The date row also appears only when opened from a job.
            if (fromJob)
            {
                var listDatePicker = new ListDatePicker(Context, AppStrings.Date);
                listDatePicker.Hint = AppStrings.Required;
                listDatePicker.Bindings.Add("Value", ViewModel, "TimesheetEntry.NullableDate");
                listDatePicker.IsEnabled = displayObjectsCanUpdate;
                section.Add(listDatePicker);
            }

            // The system option chooses between a single duration picker and a pair of start and
            // end pickers.
            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                var listDurationTimePicker = new ListTimePicker(Context, AppStrings.Duration);
                listDurationTimePicker.Is24Hour = true;
                listDurationTimePicker.Format = DateTimeFormat.Time;
                listDurationTimePicker.Hint = AppStrings.Required;
                // The default is today plus one hour. The picker binds its TimeOfDay to the
                // entry's DurationTimeSpan, so the duration travels as a time of day in 24-hour
                // format.
                listDurationTimePicker.DefaultValue = AppContext.Current.GetToday().AddHours(1);
                listDurationTimePicker.Bindings.Add("TimeOfDay", ViewModel, "TimesheetEntry.DurationTimeSpan");
                listDurationTimePicker.IsEnabled = displayObjectsCanUpdate;
                section.Add(listDurationTimePicker);
            }
            else
            {
                var startTimeList = new ListTimePicker(Context, AppStrings.StartTime);
                startTimeList.Hint = AppStrings.Required;
                startTimeList.Bindings.Add("Value", ViewModel, "TimesheetEntry.NullableStartTime");
                startTimeList.IsEnabled = displayObjectsCanUpdate;
                startTimeList.DefaultValue = startTimeList.DefaultValue.RemoveMinutesAndSeconds();
                section.Add(startTimeList);

                var endTimeList = new ListTimePicker(Context, AppStrings.EndTime);
                endTimeList.Hint = AppStrings.Required;
                endTimeList.Bindings.Add("Value", ViewModel, "TimesheetEntry.NullableEndTime");
                endTimeList.IsEnabled = displayObjectsCanUpdate;
                // This binding's source is the entry object held by the view model when the table
                // is built, not a path through the view model.
                endTimeList.Bindings.Add("DefaultValue", ViewModel.TimesheetEntry, "SuggestedEndTime");
                // Any value change on the end picker sets EnableEndTimeAutoChanges to false, and
                // nothing in this view sets it back to true.
                endTimeList.OnValueChanged += (sender, args) => ViewModel.EnableEndTimeAutoChanges = false;
                section.Add(endTimeList);
            }

            // Job selection is offered only when the screen was not opened from a job.
            if (!fromJob)
            {
                var searchForJob = new ListSearchablePickList(Context, AppStrings.Job);
                searchForJob.DisplayPath = "JobNumber";
                searchForJob.Hint = AppStrings.Optional;
                searchForJob.SearchHint = AppStrings.SearchForJob;
                searchForJob.NoItemsHint = AppStrings.JobNotFound;
                searchForJob.IsNoItemsHintVisible = true;
                searchForJob.ListViewItemViewType = typeof(JobListStatusView);
                searchForJob.IsAddButtonVisible = true;
                searchForJob.IsEnabled = displayObjectsCanUpdate;
                // The search text goes to the view model and its awaited result goes back through
                // the callback. When the callback is null, the result is dropped.
                searchForJob.Search += async (s, e) => { e.Callback?.Invoke(await ViewModel.SearchForJob(e.SearchText)); };
                searchForJob.AddButtonClick += (a, b) =>
                {
                    // The search list is popped from the workspace before the view model starts
                    // creating a new job.
                    searchForJob.PopFromWorkspace(false);
                    ViewModel.AddNewJob();
                };
                searchForJob.Bindings.Add("SelectedItem", ViewModel, "TimesheetEntry.Job");
                section.Add(searchForJob);
            }

            var jobTaskList = new ListPickList(Context, AppStrings.JobTask);
            jobTaskList.Hint = AppStrings.Optional;
            jobTaskList.AllowUnselect = true;
            jobTaskList.DisplayPath = "DisplayName";
            // The task picker's items and visibility both come from the entry's job. AllowUnselect
            // lets an already chosen task be cleared back to none.
            jobTaskList.Bindings.Add("ItemsSource", ViewModel, "TimesheetEntry.Job.JobTasks");
            jobTaskList.Bindings.Add("SelectedItem", ViewModel, "TimesheetEntry.JobTask");
            jobTaskList.Bindings.Add("IsVisible", ViewModel, "TimesheetEntry.Job.HasTasks");
            jobTaskList.IsEnabled = displayObjectsCanUpdate;
            section.Add(jobTaskList);

            var workType = new ListPickList(Context, AppStrings.WorkType);
            workType.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes;
            workType.Hint = AppStrings.Required;
            workType.DisplayPath = "Name";
            workType.Bindings.Add("SelectedItem", ViewModel, "TimesheetEntry.WorkType");
            workType.IsEnabled = displayObjectsCanUpdate;
            // Adding a work type requires general settings access, which is a different permission
            // from the one checked for adding staff. The list is refreshed only on a true result.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                workType.AddButtonClick = async (sender, args) =>
                {
                    if (await ViewModel.AddNewWorkType())
                    {
                        workType.Refresh();
                    }
                };
            }
            section.Add(workType);

            var notes = new ListLabelledEditText(Context, AppStrings.Notes);
            notes.Hint = AppStrings.Optional;
            notes.IsMultiline = true;
            notes.EntrySize = MultilineEntrySize.Small;
            notes.Orientation = Orientation.Vertical;
            notes.IsEnabled = displayObjectsCanUpdate;
            notes.Bindings.Add("Text", ViewModel, "TimesheetEntry.Notes");
            section.Add(notes);

            // The recent-notes row is added only for editable entries; tapping it asks the view
            // model to show recent notes.
            if (displayObjectsCanUpdate)
            {
                var recentNotes = new ListTextView(Context, AppStrings.RecentNotes);
                recentNotes.RightItemAccessoryType = ListItemAccessoryType.Arrow;
                recentNotes.ItemClick += (s, e) => ViewModel.ShowRecentNotes();
                section.Add(recentNotes);
            }

            // Delete is offered only for entries that are not New and can be updated.
            if (!isNew && displayObjectsCanUpdate)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                section.Add(deleteButton);
            }
        }

        /// <summary>
        /// Screen data is sent to the view model before the base class shows the view.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
