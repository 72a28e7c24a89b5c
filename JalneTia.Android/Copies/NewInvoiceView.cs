/*
 * Provides customer selection for a new invoice, built on the searchable selection list. Its
 * behaviour depends on the NEW_CUSTOMER_VIEW_FLOW toggle. When the toggle is off, the view shows a
 * plus button and places a coach mark over it after each workspace layout. When it is on, the view
 * shows a labelled add button and an in-list button that starts a new customer from the typed
 * search text. It also swaps the list for an empty-state panel when no customers exist. OnShow and
 * OnHide attach and detach the same event handlers in pairs.
 */
using System;

using Android.App;
using Android.Views;
using System.Linq;
using EasyCoachMark;
using System.Drawing;

namespace JalneTia
{
	public class NewInvoiceView : SearchableSelectItemView<CustomerEntity>
	{
		private ContentHolder _contentHolder;
		private TextWithButtonView _noneExistView;
		private View _listView;

		public NewInvoiceView(MainActivity mainActivity, NewInvoiceViewModel viewModel)
			: base(mainActivity, viewModel)
		{

		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			// Layout is suspended while the buttons change, and the finally block resumes it even
			// if building them throws.
			toolBar.SuspendLayout();
			try
			{
				base.InitializeToolBar(toolBar);

				if (!FeatureToggleHelper.IsFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW))
				{
					ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Add, () => ((NewInvoiceViewModel)ViewModel).AddNewCustomer());
					toolBar.RightView = rightButton;
				}
				else
				{
					ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Primary, AppStrings.CustomerSearchAddButton, () => ((NewInvoiceViewModel)ViewModel).AddNewCustomer());
					toolBar.RightView = rightButton;
				}
			}
			finally
			{
				toolBar.ResumeLayout();
			}
		}

		protected override void OnShow()
		{
			// Coach mark updates stay on only in the older flow; the new flow turns them off and
			// listens for the search-text add button instead.
			if (!FeatureToggleHelper.IsFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW))
			{
				CoachMarkViewManager.UpdatesEnabled = true;
			}
			else
			{
				CoachMarkViewManager.UpdatesEnabled = false;
				ButtonWithSearchTextClick += OnButtonWithSearchTextClicked;
			}
			Workspace.LayoutChange += WorkspaceLayoutChange;

			// Focus goes to the search box only when the customer can be selected.
			if (((NewInvoiceViewModel)ViewModel).AllowSelectCustomer)
			{
				RequestFocus();
			}
		}

		protected override void OnHide()
		{
			// Restoring the list here re-enables search, so an empty-state panel shown earlier
			// does not persist into the next OnShow.
			FeatureToggleHelper.IfFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW, () =>
			{
				HideNoneExistView();
				ButtonWithSearchTextClick -= OnButtonWithSearchTextClicked;
			});
			Workspace.LayoutChange -= WorkspaceLayoutChange;

			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		private void WorkspaceLayoutChange(object sender, View.LayoutChangeEventArgs e)
		{
			// Each workspace layout recomputes the coach-mark frame from the current width, which
			// keeps it aligned after size changes.
			SetupAddCustomerCoachMark();
		}

		private void SetupAddCustomerCoachMark()
		{
			float density = Context.Resources.DisplayMetrics.Density;
			// The frame sits 50 dp in from the right edge and 27 dp from the top, and is 20 dp
			// square. For example, density 2 and width 1080 px give X 980, Y 54 and a 40 × 40 px
			// frame.
			float plusButtonX = (Workspace.Width - 50 * density);
			float plusButtonY = (27 * density);
			float plusButtonWidth = 20 * density;
			float plusButtonHeight = 20 * density;
			ViewGroup hostView = (ViewGroup)ContentView.Parent;
			// The coach mark is attached to the content view's parent; if the view is not yet
			// attached, nothing is set up.
			if (hostView != null)
			{
				if(ViewModel is NewInvoiceViewModel newInvoiceViewModel)
				{
					UserCoachMark createCustomerTooltipCoachMark = newInvoiceViewModel.CreateCustomerTooltipCoachMark();
					createCustomerTooltipCoachMark.FieldName = UserCoachMarkNames.CustomerSearchCoachMark;
					CoachMarkViewManager.SetupCoachMarkForFrame(createCustomerTooltipCoachMark, hostView, new RectangleF(plusButtonX, plusButtonY, plusButtonWidth, plusButtonHeight), PointF.Empty);
				}
			}
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			// A null CISSubContractor option counts as false, so the plain text row is used.
			if (!AppContext.Current.SystemOptions.CISSubContractor.GetValueOrDefault())
			{
				e.View = new ListTextView(Context);
			}
			else
			{
				e.View = new InvoiceCustomerListItemView(Context);
			}
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			// This early return also applies in subcontractor mode, so rows stay unbound whenever
			// ItemDisplayMember is null.
			if (ViewModel.ItemDisplayMember == null)
				return;

			var subContractor = AppContext.Current.SystemOptions.CISSubContractor;

			if (!subContractor.GetValueOrDefault())
			{
				base.OnBindItemView(e);
			}
			else
			{
				//Check to see if it is a InvoiceCustomerListItemView, however this will always be the case.
				if (!(e.View is InvoiceCustomerListItemView view))
					return;

				if (!(e.Item is CustomerEntity customer))
					return;

				// Rows are recycled, so the previous customer's bindings are cleared before the
				// new one is bound.
				view.Bindings.Clear();
				view.Bind(customer);
			}
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			// Base initialization must run first because it creates the list view that this code
			// captures and that InitializeButtonWithSearchText uses.
			base.InitializeContent(contentHolder);

			FeatureToggleHelper.IfFeatureEnabled(Feature.NEW_CUSTOMER_VIEW_FLOW, () =>
			{
				_contentHolder = contentHolder;
				// The list view is kept so HideNoneExistView can put it back after the empty-state
				// panel has replaced it.
				_listView = _contentHolder?.ContentView;

				InitializeNoneExistView();
				InitializeButtonWithSearchText(AppStrings.CustomerSearchAddButtonWithText);
				ViewModel.SearchCompleted += OnSearchCompleted;
			});
		}

		private void InitializeNoneExistView()
		{
			_noneExistView = new TextWithButtonView(Context)
			{
				Text = AppStrings.CustomerSearchNoneExistTitle,
				Subtext = AppStrings.CustomerSearchNoneExistSubtext,
				ButtonText = AppStrings.CustomerSearchNoneExistAddButton
			};
			_noneExistView.Tap += (s, e) => ((NewInvoiceViewModel)ViewModel).AddNewCustomer();
		}

		private void ShowNoneExistView()
		{
			_contentHolder.SetContentView(_noneExistView);
			// Search is disabled while the empty-state panel is shown, because there is no list to
			// filter.
			ViewModel.IsSearchEnabled = false;
		}

		private void HideNoneExistView()
		{
			_contentHolder.SetContentView(_listView);
			ViewModel.IsSearchEnabled = true;
		}		

		private void OnButtonWithSearchTextClicked(object sender, string e)
		{
			((NewInvoiceViewModel)ViewModel).AddNewCustomer(searchText: e);
		}

		private void OnSearchCompleted(object sender, string searchText)
		{
			// The code acts only when a search returned an empty, non-null item list.
			if (ViewModel.Items == null || ViewModel.Items.Any()) 
				return;
			
			// An empty result for an empty query means there are no customers at all, so the
			// add-customer panel replaces the list.
			if (string.IsNullOrEmpty(searchText))
			{
				ShowNoneExistView();
				return;
			}
			
			// An empty result for a non-empty query only shows the list's no-items hint.
			ViewModel.IsNoItemsHintVisible = true;
		}
	}
}
