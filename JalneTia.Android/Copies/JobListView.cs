/*
 * Shows the jobs screen. The toolbar holds a radio bar of filters (Today, New, My Active, plus All
 * for staff who can dispatch jobs) bound to the view model's Filter. The search bar is bound
 * two-way to SearchText, and a paged list opens each tapped job for editing. Search and load-more
 * await the view model before calling the event's Callback. The floating action button starts a
 * new job. While the view is shown, the add-job coach mark is placed again on every workspace
 * layout change, and OnHide removes that subscription and clears the coach marks.
 */
using System;
using System.Drawing;

using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class JobListView : ToolBarSearchViewListView<JobListViewModel>
	{
		RadioBar _radioBarFilter;

		protected override bool UseFloatingActionButton => true;

		public JobListView(MainActivity mainActivity, JobListViewModel viewModel) : base(mainActivity, viewModel)
		{

		}

		protected override async void RefreshList()
		{
			await ViewModel.RefreshJobs();
		}

		protected override void OnUnbind()
		{
			// Detaches the handler attached in InitializeFab so the button never ends up with two;
			// the radio bar's bindings are released before the base unbind.
			FloatingActionButton.Click -= OnFloatingActionClicked;
			_radioBarFilter.Unbind();
			base.OnUnbind();
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			_radioBarFilter = new RadioBar(Context);
			// Each button carries a JobListFilter value, which the binding added below pushes into
			// the view model's Filter.
			_radioBarFilter.AddButton(AppStrings.Today, null, JobListFilter.Today);
			_radioBarFilter.AddButton(AppStrings.New, null, JobListFilter.New);
			_radioBarFilter.AddButton(AppStrings.MyActive, null, JobListFilter.Active);
			_radioBarFilter.Touch += (s, e) => { ViewModel.SendScreenData($"{ViewModel.ScreenName} - {_radioBarFilter.SelectedValue}"); };
			// Only roles that can dispatch jobs get the fourth All button, and the caption size
			// drops to 12 dip so four buttons share the title space.
			if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
			{
				_radioBarFilter.AddButton(AppStrings.All, null, JobListFilter.All);
				_radioBarFilter.TextSize = Context.DipsToPixels(12);
			}
			_radioBarFilter.Bindings.Add(nameof(_radioBarFilter.SelectedValue), ViewModel, nameof(JobListViewModel.Filter));

			var leftView = new ToolBarButton(Context)
			{
				SystemButtonType = SystemButtonType.Filter
			};
			leftView.Click += (sender, args) => { ViewModel.ShowJobFilters(); };
			// Layout is suspended while the left, right and title views are set, then resumed once
			// at the end.
			toolBar.SuspendLayout();
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.LeftView = leftView;
			// The options button is added only when SMS management is enabled and the role can
			// dispatch jobs; otherwise RightView is not touched.
			if (AppSettings.IsFeatureEnabled(Feature.SmsManagement) && AppContext.Current.StaffMember.Role.CanDispatchJobs)
			{
				var rightView = new ToolBarButton(Context);
				rightView.StyleTransparentButtonWithImage(2131165437);
				rightView.Click += (sender, args) => { ViewModel.ShowOptions(); };
				toolBar.RightView = rightView;
			}
			toolBar.TitleView = _radioBarFilter;
			toolBar.ResumeLayout();
		}

		protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
		{
			searchViewToolBar.Hint = AppStrings.SearchByJobNumberOrCustomer;
			searchViewToolBar.Search += async (s, e) =>
			{
				await ViewModel.RefreshJobs();
				e.Callback();
			};
			searchViewToolBar.Bindings.Add(nameof(searchViewToolBar.Text), ViewModel, nameof(JobListViewModel.SearchText), twoWay: true);
		}

		protected override void InitializeListView(ListView listView)
		{
			listView.EnableClickThrottling = true;
			listView.NoItemsHint = AppStrings.NoJobs;
			listView.IsNoItemsHintVisible = true;
			// With a PageSize of 20 the button reads the ShowNext string followed by 20.
			listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
			listView.Bindings.Add(nameof(listView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(JobListViewModel.IsLoadMoreVisible));
			listView.RequestMoreItems += async (s, e) =>
			{
				await ViewModel.GetMoreJobs();
				e.Callback();
			};
			listView.GetItemViewType += (s, e) =>
			{
				// Every row uses JobListStatusView, whatever the item.
				e.ViewType = typeof(JobListStatusView);
			};
			listView.ItemClick += (s, e) =>
			{
				// The cast assumes every item in ViewModel.Jobs is a JobEntity.
				var job = (JobEntity)e.Item;
				ViewModel.EditJob(job);
			};
			listView.ItemsSource = ViewModel.Jobs;
		}

		protected override void InitializeFab()
		{
			base.InitializeFab();
			FloatingActionButton.Click += OnFloatingActionClicked;
		}

		private void OnFloatingActionClicked(object sender, EventArgs e)
		{
			UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.AddQuote);
			ViewModel.AddNewJob();
		}

		protected override void OnShow()
		{
			base.OnShow();

			ViewModel.SendScreenData();
			// Subscribed here and removed in OnHide, so the coach mark follows layout changes only
			// while the list is on screen.
			Workspace.LayoutChange += WorkspaceLayoutChange;

			CoachMarkViewManager.UpdatesEnabled = true;
			SetupAddJobCoachMark();
		}

		protected override void OnHide()
		{
			Workspace.LayoutChange -= WorkspaceLayoutChange;
			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();

			base.OnHide();
		}

		void WorkspaceLayoutChange(object sender, View.LayoutChangeEventArgs e)
		{
			SetupAddJobCoachMark();
		}

		protected void SetupAddJobCoachMark()
		{
			// The coach mark is shifted 30 units right when the FAB is moved to the left and 60
			// units left otherwise, and always 20 up.
			var coachMarkOffset = new PointF(FabMoveToLeft ? 30 : -60, -20);

			// The coach mark is hosted by the button's grandparent; the as-cast gives null if that
			// view is not a ViewGroup.
			var rootView = FloatingActionButton.Parent.Parent as ViewGroup;
			CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateFabButtonCoachMark(), rootView,
				FloatingActionButton, coachMarkOffset);
		}

	}
}
