/*
 * Shows the options screen for copying a purchase order to a supplier invoice. There is one
 * checkbox bound to the view model's parameter object, and Cancel and Done buttons hand off to the
 * view model.
 */
namespace JalneTia;

[Preserve(AllMembers = true)]
public class PurchaseOrderCopyToSupplierInvoiceParamsView : ToolBarTableView<PurchaseOrderCopyToSupplierInvoiceParamsViewModel>
{
    public PurchaseOrderCopyToSupplierInvoiceParamsView(MainActivity mainActivity, PurchaseOrderCopyToSupplierInvoiceParamsViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.CopyToSupplierInvoice;
        ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => {
            ViewModel.Cancel();
        });
        toolBar.LeftView = cancelButton;
        ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => {
            // DoneAsync's task is discarded, so the tap handler returns without waiting for the
            // copy to finish.
            _ = ViewModel.DoneAsync();
        });
        toolBar.RightView = doneButton;
    }

    protected override void InitializeTableView(TableView tableView)
    {
        TableViewSection mainSection = new TableViewSection(Context);
        tableView.Sections.Add(mainSection);
        ListLabelledCheckBox markAsBilled = new ListLabelledCheckBox(Context, AppStrings.MarkAsBilled);
        // The path resolves to "Object.MarkAsBilled", so the checkbox state lives on the view
        // model's parameter object rather than in this view.
        markAsBilled.LegacyBindings.Add(nameof(markAsBilled.IsChecked), ViewModel, $"{nameof(ViewModel.Object)}.{nameof(PurchaseOrderCopyToSupplierInvoiceParams.MarkAsBilled)}");
        mainSection.Add(markAsBilled);
    }
}
