/*
 * Adapts the job views to a master-detail screen. The detail pane reuses JobDetailView unchanged.
 * The master list moves its floating button to the left, highlights its current item, binds that
 * item to the view model's SelectedJob, and lets the view model veto selection changes. The
 * container sets the caption shown while no job is selected.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Mindscape.Raygun4Net.Builders;
using DrasaTix.JobSafety;

namespace JalneTia
{
	public class JobMasterDetailDetailView : JobDetailView
	{
		public JobMasterDetailDetailView(MainActivity mainActivity, JobMasterDetailDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}
	}

	public class JobMasterDetailListView : JobListView
	{
		protected override bool FabMoveToLeft
		{
			get { return true; }
		}

		public JobMasterDetailListView(MainActivity mainActivity, JobMasterDetailListViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeFab()
		{
			base.InitializeFab();
			// The add-job coach mark is set up after the base has created the floating button.
			SetupAddJobCoachMark();
		}

		protected override void InitializeListView(ListView listView)
		{
			base.InitializeListView(listView);

			listView.HighlightCurrentItem = true;

			// Cancel is set whenever CanChangeSelectedJob returns false, which keeps the current
			// selection in place.
			listView.SelectedItemChanging += (s, e) => { e.Cancel = !ViewModel.CanChangeSelectedJob(); };
			// Each row view is cast to JobListStatusView, and its right accessory is hidden.
			listView.BindItemView += (s, e) => ((JobListStatusView) e.View).RightItemAccessoryType = ListItemAccessoryType.Gone;

			// Binding CurrentItem to SelectedJob keeps the highlighted row and the view model's
			// selected job in step.
			listView.Bindings.Add(nameof(listView.CurrentItem), ViewModel, nameof(ViewModel.SelectedJob));
		}
	}

	public class JobMasterDetailView : MasterDetailView<JobMasterDetailViewModel>, IMasterDetailWorkspaceContainer
	{
		public JobMasterDetailView(MainActivity mainActivity, JobMasterDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
		{
			masterDetailWorkspace.NoDetailCaption = AppStrings.NoJobSelected;
		}
	}
}
