/*
 * Form for starting a job timer: a toolbar with Cancel and Start buttons that call the view
 * model's Cancel and Done, above one table section. The section binds a work type picker, a task
 * picker and a notes field to paths under the view model's JobTimer, and ends with a row that
 * opens recent notes. Work types come from the default domain context's active list. Tasks come
 * from the timer's job, and their picker is visible only while that job reports having tasks.
 */
using System;

using Android.Widget;


using JalneTia.Common;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class JobTimerView : ToolBarTableView<JobTimerViewModel>
	{
		public JobTimerView(MainActivity mainActivity, JobTimerViewModel viewModel)
			: base(mainActivity, viewModel)
		{
			// In a popover the form is as wide as the navigation panel and 300 density-independent
			// pixels tall, converted to pixels for this device.
			this.SizeInPopover = new System.Drawing.Size(Resources.GetDimensionPixelSize(Resource.Dimension.navigation_width), Context.DipsToPixels(300));
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.StartTimer;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.Start, () => this.ViewModel.Done());
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section1 = new TableViewSection(Context);
			tableView.Sections.Add(section1);

			var workTypeListPickList = new ListPickList(Context, AppStrings.WorkType)
			{
				ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
				Hint = AppStrings.Required,
				DisplayPath = "Name",
			};
			workTypeListPickList.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobTimer.WorkType");
			// Only staff whose role can access settings see the add button. After AddNewWorkType
			// reports success, the picker refreshes so the new work type can be chosen.
			if (AppContext.Current.StaffMember.Role.CanAccessSettings)
			{
				workTypeListPickList.IsAddButtonVisible = true;
				workTypeListPickList.AddButtonClick = async (sender, args) =>
				{
					if (await this.ViewModel.AddNewWorkType())
					{
						workTypeListPickList.Refresh();
					}
				};
			}
			section1.Add(workTypeListPickList);

			var taskListPickList = new ListPickList(Context, AppStrings.JobTask)
			{
				Hint = AppStrings.Optional,
				AllowUnselect = true,
				DisplayPath = "DisplayName",
			};
			// The task list is bound, not read once, so it follows the job the timer holds.
			taskListPickList.LegacyBindings.Add("ItemsSource", this.ViewModel, "JobTimer.Job.JobTasks");
			taskListPickList.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobTimer.JobTask");
			taskListPickList.LegacyBindings.Add("IsVisible", this.ViewModel, "JobTimer.Job.HasTasks");
			section1.Add(taskListPickList);

			var notesLabelEditText = new ListLabelledEditText(Context, AppStrings.Notes)
			{
				Hint = AppStrings.Optional,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Medium,
				Orientation = Orientation.Vertical,
			};
			notesLabelEditText.LegacyBindings.Add("Text", this.ViewModel, "JobTimer.Notes");
			section1.Add(notesLabelEditText);
			var recentNotesListTextView = new ListTextView(Context, AppStrings.RecentNotes)
			{
				RightItemAccessoryType = ListItemAccessoryType.Arrow,
			};
			// Tapping the recent notes row only asks the view model to show them; the notes field
			// is updated through its binding to JobTimer.Notes.
			recentNotesListTextView.ItemClick += (a, b) => this.ViewModel.ShowRecentNotes();
			section1.Add(recentNotesListTextView);
		}
	}
}
