/*
 * Hosts a CustomerDetailv2TableView for quick customer setup, with Cancel and Save toolbar buttons
 * that call the view model. A coach mark pointing at the customer name label is rebuilt when the
 * table requests it and on each layout change while shown. OnShow and OnHide add and remove the
 * layout handler and switch the coach-mark manager's updates on and off.
 */
using Android.Widget;
using Android.Views;

namespace JalneTia
{
	public class CustomerQuickSetupv2View : ToolBarContentView<CustomerQuickSetupViewModel>
	{
		private CustomerDetailv2TableView _customerDetailTableView;

		public CustomerQuickSetupv2View(MainActivity mainActivity, CustomerQuickSetupViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			// TITLE
			toolBar.Title = AppStrings.Customer;

			// LEFT BUTTON
			// Cancel Button - Left Side Button
			ToolBarButton cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			// RIGHT BUTTON
			// Apply Button - Right Side Button
			ToolBarButton applyButton = new ToolBarButton(this.Context, SystemButtonType.Save, () => this.ViewModel.Save());
			toolBar.RightView = applyButton;
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			_customerDetailTableView = new CustomerDetailv2TableView(this.Context);
			// Assigned before Bind, so any refresh the table requests during binding already
			// reaches SetupCoachMarks.
			_customerDetailTableView.OnRefreshCoachMarks = SetupCoachMarks;
			_customerDetailTableView.Bind(this.ViewModel);

			contentHolder.SetContentView(_customerDetailTableView);
		}

		private void CustomerTableViewLayoutChanged(object sender, View.LayoutChangeEventArgs e)
		{
			SetupCoachMarks();
		}

		private void SetupCoachMarks()
		{
			SetupCustomerNameCoachMark();
		}

		private void SetupCustomerNameCoachMark()
		{
			// Builds a new highlight coach mark on each call and anchors it to the customer-name
			// label within the table's frame layout.
			UserCoachMark coachMark = this.ViewModel.CreateHighLightCoachMark();
			coachMark.FieldName = UserCoachMarkNames.CustomerName;
			CoachMarkViewManager
				.SetupCoachMarkForView(
					coachMark,
					_customerDetailTableView.FrameLayoutView,
					_customerDetailTableView.CustomerName.LabelTextView);
		}

		protected override void OnUnbind()
		{
			_customerDetailTableView.Unbind();
			base.OnUnbind();
		}

		protected override void OnShow()
		{
			base.OnShow();
			// Paired with the removal in OnHide, so layout changes only redraw the coach mark
			// while the view is visible.
			_customerDetailTableView.LayoutChange += CustomerTableViewLayoutChanged;
			this.ViewModel.SendScreenData();
			CoachMarkViewManager.UpdatesEnabled = true;
		}

		protected override void OnHide()
		{
			_customerDetailTableView.LayoutChange -= CustomerTableViewLayoutChanged;
			CoachMarkViewManager.UpdatesEnabled = false;
			base.OnHide();
		}
	}
}
