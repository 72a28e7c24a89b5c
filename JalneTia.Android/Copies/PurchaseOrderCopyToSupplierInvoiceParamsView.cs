/*
 * Presents the options for copying a purchase order to a supplier invoice. The toolbar has Cancel
 * and Done buttons that call the view model's Cancel and Done, and a single table section holds a
 * checkbox for marking the order as billed.
 */
namespace JalneTia
{
	public class PurchaseOrderCopyToSupplierInvoiceParamsView : ToolBarTableView<PurchaseOrderCopyToSupplierInvoiceParamsViewModel>
	{
        public PurchaseOrderCopyToSupplierInvoiceParamsView(MainActivity mainActivity, PurchaseOrderCopyToSupplierInvoiceParamsViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.CopyToSupplierInvoice;
			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

			var markAsBilledWidget = new ListLabelledCheckBox(Context, AppStrings.MarkAsBilled);
			// The path goes through the view model's Object property, so the checkbox follows the
			// MarkAsBilled value of whatever object the view model exposes.
			markAsBilledWidget.Bindings.Add("IsChecked", ViewModel, "Object.MarkAsBilled");
            section.Add(markAsBilledWidget);
		}
	}
}
