/*
 * Shows the options for copying an estimate to a purchase order. A searchable supplier picker
 * binds to Object.Supplier, and a checkbox controls whether the estimate description is copied. A
 * list section shows ViewModel.Object.Lines with one tick row per line. The list is assigned once,
 * and each line's selection goes back to the line itself through the row's IsSelected binding.
 * Cancel and Done only forward to the view model.
 */
using Android.Content;

namespace JalneTia
{
	public class EstimateCopyToPurchaseOrderParamsView : ToolBarTableView<EstimateCopyToPurchaseOrderParamsViewModel>
	{
		public EstimateCopyToPurchaseOrderParamsView(MainActivity mainActivity, EstimateCopyToPurchaseOrderParamsViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #region Initialization
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.CopyToPurchaseOrder;

            var leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = leftButton;

            var rightButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            });
            toolBar.RightView = rightButton;
        }

        protected override void InitializeTableView(TableView tableView)
		{
			var optionsSection = new TableViewSection(Context);
			tableView.Sections.Add(optionsSection);

			var supplierPickList = new ListSearchablePickList(Context, AppStrings.Supplier);
			supplierPickList.DisplayPath = "SupplierName";
			supplierPickList.Hint = AppStrings.Required;
			supplierPickList.SearchHint = AppStrings.SearchForSupplier;
			supplierPickList.NoItemsHint = AppStrings.SupplierNotFound;
			// The no-items hint is always allowed to show, so a search with no results displays
			// SupplierNotFound.
			supplierPickList.IsNoItemsHintVisible = true;
			supplierPickList.IsMultiline = true;
			supplierPickList.ListViewItemViewType = typeof(SupplierMessageView);
			// The search runs only when a callback is present. The view model's search is awaited
			// and its results are passed to that callback; with no callback, nothing is searched.
			supplierPickList.Search += async (s, e) =>
			{
				var callback = e.Callback;
				if (callback != null)
				{
					var suppliers = await ViewModel.SearchForSupplier(e.SearchText);
					callback(suppliers);
				}
			};
			supplierPickList.AddButtonClick += (s, e) =>
			{
				// The picker is closed before the view model adds a supplier, so the add flow does
				// not open on top of the open picker.
				supplierPickList.PopFromWorkspace(false);
				ViewModel.AddNewSupplier();
			};
			// The binding is two-way, so a supplier chosen here is written to Object.Supplier, and
			// one the view model sets there appears in the picker.
			supplierPickList.LegacyBindings.Add("SelectedItem", ViewModel, "Object.Supplier", bindingMode: LegacyBindingMode.TwoWay);
			optionsSection.Add(supplierPickList);

			var copyEstimateDescriptionListCheckBox =
				new ListLabelledCheckBox(Context, AppStrings.CopyEstimateDescriptionToPurchaseOrder);
			copyEstimateDescriptionListCheckBox.IsLabelTextMultiline = true;
			copyEstimateDescriptionListCheckBox.LegacyBindings.Add("IsChecked", ViewModel, "Object.CopyEstimateDescription",
				bindingMode: LegacyBindingMode.TwoWay);
			optionsSection.Add(copyEstimateDescriptionListCheckBox);

			var purchaseOrderLineSection = new TableViewListSection(Context, true);
			tableView.Sections.Add(purchaseOrderLineSection);

			purchaseOrderLineSection.GetItemViewType += (s, e) =>
			{
				e.ViewType = typeof(EstimateCopyToPurchaseOrderLineListItemView);
			};
			// The lines are assigned once, not bound, so only the lines in Object.Lines when the
			// screen is built are listed.
			purchaseOrderLineSection.ItemsSource = ViewModel.Object.Lines;
        }
        #endregion
    }
}
