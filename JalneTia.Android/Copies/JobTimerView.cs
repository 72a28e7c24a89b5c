using Android.Widget;
using System;
using System.Drawing;

namespace JalneTia
{
	/// <summary>
	/// The view for the JobTimer Detail.
	/// </summary>
	public class JobTimerView : ToolBarTableView<JobTimerViewModel>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JalneTia.JobTimerView"/> class.
		/// </summary>
		/// <param name="mainActivity">Activity.</param>
		/// <param name="viewModel">View model.</param>
		public JobTimerView (MainActivity mainActivity, JobTimerViewModel viewModel) : base (mainActivity, viewModel)
		{
			// The popover is the large popover width by 300 dips tall.
			SizeInPopover = new Size (Resources.GetDimensionPixelSize (Resource.Dimension.popover_width_large), Context.DipsToPixels (300));
		}

		/// <summary>
		/// Initializes the tool bar.
		/// </summary>
		/// <param name="toolBar">Tool bar.</param>
		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = AppStrings.StartTimer;

			var cancel = new ToolBarButton (Context, SystemButtonType.Cancel, () =>
			{
				// Cancel and Start are always shown, whatever the job's state.
				ViewModel.Cancel ();
			});

			toolBar.LeftView = cancel;

			var start = new ToolBarButton (Context, SystemButtonType.Success, AppStrings.Start, () =>
			{
				ViewModel.Done ();
			});

			toolBar.RightView = start;
		}

		protected override void InitializeTableView (TableView tableView)
		{
			var section = new TableViewSection (Context);
			tableView.Sections.Add (section);

			var workType = new ListPickList (Context, AppStrings.WorkType);

			// The work type list is fetched through a function so Refresh can pick up newly added
			// active work types.
			workType.ItemsSourceFunc = () => {
				// Only active work types are offered.
				return MellatraDomainContext.Default.ActiveWorkTypes;
			};

			workType.Hint = AppStrings.Required;
			workType.DisplayPath = "Name";
			workType.Bindings.Add ("SelectedItem", ViewModel, "JobTimer.WorkType");

			// Only staff with the Settings Role can add new work types.
			if (AppContext.Current.StaffMember.Role.CanAccessSettings) {
				workType.IsAddButtonVisible = true;
				workType.AddButtonClick = async (sender, args) => {
					// If a new work type is added, refresh the list.
					if (await ViewModel.AddNewWorkType ()) {
						workType.Refresh ();
					}
				};
			}

			section.Add (workType);

			var jobTask = new ListPickList (Context, AppStrings.JobTask);
			jobTask.Hint = AppStrings.Optional;
			jobTask.AllowUnselect = true;
			jobTask.DisplayPath = "DisplayName";
			jobTask.Bindings.Add ("ItemsSource", ViewModel, "JobTimer.Job.JobTasks");
			jobTask.Bindings.Add ("SelectedItem", ViewModel, "JobTimer.JobTask");
			// As on the product line screen, the task picker is hidden when the job has no tasks.
			jobTask.Bindings.Add ("IsVisible", ViewModel, "JobTimer.Job.HasTasks");

			section.Add (jobTask);

			var notes = new ListLabelledEditText (Context, AppStrings.Notes);
			notes.Hint = AppStrings.Optional;
			notes.IsMultiline = true;
			notes.EntrySize = MultilineEntrySize.Large;
			notes.Orientation = Orientation.Vertical;
			notes.Bindings.Add ("Text", ViewModel, "JobTimer.Notes");
			section.Add (notes);

			var recentNotes = new ListTextView (Context, AppStrings.RecentNotes);
			recentNotes.RightItemAccessoryType = ListItemAccessoryType.Arrow;
			recentNotes.ItemClick += (a, b) => {
				// Recent notes are shown by the view model; this row has no binding of its own.
				ViewModel.ShowRecentNotes ();
			};

			section.Add (recentNotes);
		}

		/// <summary>
		/// Raises the show event.
		/// </summary>
		protected override void OnShow ()
		{
			// Screen data is sent before the base show runs.
			ViewModel.SendScreenData ();

			base.OnShow ();
		}
	}
}
