/*
 * Shows a searchable, paged list of estimates with a filter bar in the toolbar and a floating add
 * button. InitializeToolBar puts a radio bar of three EstimateListFilter values into the toolbar
 * title, linked to the view model's Filter, and adds a more-options button.
 * InitializeSearchViewToolBar links the search text to SearchText and reloads on search, and
 * InitializeListView shows each estimate as an EstimateListStatusView and loads further pages on
 * request. OnShow and OnHide attach and detach a workspace layout handler that re-anchors the
 * add-estimate coach mark, and OnUnbind detaches the handlers added in InitializeToolBar and
 * InitializeFab.
 */
using GridualElfKey;
using System;
using JalneTia;

namespace JalneTia
{
	public class EstimateListView : ToolBarSearchViewListView<EstimateListViewModel>
	{
		protected override bool UseFloatingActionButton
		{
			get { return true; }
		}

		/// <summary>
		/// async void lets this override the base member, so the caller gets no task and cannot
		/// wait for the refresh to finish.
		/// </summary>
		protected override async void RefreshList()
		{
			await this.ViewModel.RefreshEstimates();
		}

		/// <summary>
		/// Detaches what InitializeFab and InitializeToolBar attached before the base teardown
		/// runs; _radioBarFilter is dereferenced here, so InitializeToolBar must already have run.
		/// </summary>
		protected override void OnUnbind()
		{
			FloatingActionButton.Click -= OnFloatingActionClicked;
			_radioBarFilter.Unbind();
			base.OnUnbind();
		}

		RadioBar _radioBarFilter;

		public EstimateListView(MainActivity mainActivity, EstimateListViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			_radioBarFilter = new RadioBar(Context);
			_radioBarFilter.AddButton(AppStrings.DraftEstimates, null, EstimateListFilter.Draft);

			//styling and layout parameter size changed to fit the design
			var awaitingEstimateBtn = _radioBarFilter.AddButton(AppStrings.AwaitingAcceptanceEstimates, null, EstimateListFilter.AwaitingAcceptance);
			awaitingEstimateBtn.LayoutParameters.Width = ContextExtensions.DipsToPixels(Context, 60);

			_radioBarFilter.AddButton(AppStrings.AllEstimates, null, EstimateListFilter.All);

			// Links the bar's SelectedValue with ViewModel.Filter; the third argument of each
			// AddButton call is the value that button selects.
			_radioBarFilter.Bindings.Add(nameof(RadioBar.SelectedValue), this.ViewModel, nameof(JalneTia.EstimateListViewModel.Filter));

			_radioBarFilter.Touch += (s, e) => {
				// Reports the screen name plus the selected filter, for example "<ScreenName> -
				// Draft"; the cast holds because every button added above carries an
				// EstimateListFilter.
				ViewModel.SendScreenData(ViewModel.ScreenName + " - " + ((EstimateListFilter)_radioBarFilter.SelectedValue).ToString());
			};

			toolBar.SuspendLayout();
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _radioBarFilter;

			var moreButton = new ToolBarButton(Context);
			moreButton.StyleTransparentButtonWithImage(Resource.Drawable.icon_ellipsis_more);
			moreButton.Click += (sender, args) =>
			{
				this.ViewModel.ShowOptions();
			};
			toolBar.RightView = moreButton;
			toolBar.ResumeLayout();

		}

		protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
		{
			searchViewToolBar.Hint = AppStrings.SearchByEstimateNumberOrCustomer;
			searchViewToolBar.Search += async (s, e) =>
			{
				await this.ViewModel.RefreshEstimates();
				// Callback is invoked only after the refresh completes, which signals the search
				// toolbar that the search has finished.
				e.Callback();
			};
			searchViewToolBar.Bindings.Add(nameof(searchViewToolBar.Text), ViewModel, nameof(ViewModel.SearchText));
		}

		protected override void InitializeListView(ListView listView)
		{
			listView.EnableClickThrottling = true;

			listView.NoItemsHint = AppStrings.NoEstimates;
			listView.IsNoItemsHintVisible = true;

			// The text is built once, for example "<ShowNext> 20" when PageSize is 20, so a later
			// PageSize change does not update it.
			listView.RequestMoreItemsButtonText = string.Format("{0} {1}", AppStrings.ShowNext, ViewModel.PageSize);
			listView.Bindings.Add(nameof(listView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ViewModel.IsLoadMoreVisible));

			listView.RequestMoreItems += async (s, e) =>
			{
				await this.ViewModel.GetMoreEstimates();
				e.Callback();
			};

			listView.GetItemViewType += (s, e) =>
			{
				e.ViewType = typeof(EstimateListStatusView);
			};

			listView.BindItemView += (s, e) =>
			{
				// GetItemViewType makes every row an EstimateListStatusView, so both casts hold as
				// long as ItemsSource holds only EstimateEntity items.
				var estimate = (EstimateEntity)e.Item;
				((EstimateListStatusView)e.View).BoundEntity = estimate;
			};

			listView.ItemClick += (s, e) =>
			{
				var estimate = (EstimateEntity)e.Item;
				this.ViewModel.EditEstimate(estimate);
			};

			listView.ItemsSource = this.ViewModel.Estimates;
		}

		protected override void InitializeFab()
		{
			base.InitializeFab();
			FloatingActionButton.Click += OnFloatingActionClicked;
		}

		void OnFloatingActionClicked(object sender, EventArgs e)
		{
			// Sets the ViewEstimateDetails coach mark status to false before the view model starts
			// a new estimate.
			UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.ViewEstimateDetails, false);
			this.ViewModel.AddNewEstimate();
		}

		protected override void OnShow()
		{
			base.OnShow();
			// The layout handler is attached only while the screen is shown, so setup re-runs on
			// each workspace layout change; coach mark updates are enabled before the first setup.
			Workspace.LayoutChange += WorkspaceLayoutChange;
			CoachMarkViewManager.UpdatesEnabled = true;
			SetupAddQuoteCoachMark();

			ViewModel.SendScreenData();
		}

		protected override void OnHide()
		{
			Workspace.LayoutChange -= WorkspaceLayoutChange;

			CoachMarkViewManager.UpdatesEnabled = false;

			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		void WorkspaceLayoutChange(object sender, Android.Views.View.LayoutChangeEventArgs e)
		{
			SetupAddQuoteCoachMark();
		}

		protected void SetupAddQuoteCoachMark()
		{
			// The offset from the FAB is (30, -20) when FabMoveToLeft is true and (-60, -20)
			// otherwise. The FAB's grandparent is used as the host view, so the FAB must sit two
			// levels deep.
			var point = new System.Drawing.PointF(FabMoveToLeft ? 30 : -60, -20);
			var parentView = (Android.Views.ViewGroup)FloatingActionButton.Parent.Parent;
			CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateFabButtonCoachMark(), parentView, FloatingActionButton, point);
		}
	}
}
