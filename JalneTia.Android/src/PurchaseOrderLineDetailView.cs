/*
 * Builds the detail screen for one purchase order line: a toolbar whose back button pops the view
 * from the workspace, and one table section of labelled fields bound by path to the view model's
 * PurchaseOrderLine. Description, quantity, unit price and discount take their enabled state from
 * a binding to the parent order's CanUpdate, while item code and amount are set disabled with no
 * such binding. The tax-rate picker's enabled state, the account-code picker and the delete button
 * are decided once from current values when the table is built, so later changes to those values
 * do not update them.
 */
using Android.Content;

#nullable enable
namespace JalneTia;

#pragma warning restore 162, 219, 414
public class PurchaseOrderLineDetailView : ToolBarTableView<PurchaseOrderLineDetailViewModel>
{
    public PurchaseOrderLineDetailView(MainActivity mainActivity, PurchaseOrderLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.PurchaseOrderLine;

        // Passes true to PopFromWorkspace when leaving, and tags the button with the automation id
        // "Back".
        var back = new ToolBarButton(this.Context, SystemButtonType.Back, () => this.PopFromWorkspace(true)).SetAutomationIdForView("Back");

        toolBar.LeftView = back;
    }

    protected override void InitializeTableView(TableView tableView)
    {
        var section = new TableViewSection(this.Context);

        tableView.Sections.Add(section);

        var itemCode = new ListLabelledTextView(this.Context, AppStrings.ItemCode).SetAutomationIdForView("ItemCode");

        itemCode.IsEnabled = false;
        // The path is a mix of nameof and a literal "ItemCode" segment, so a rename of that entity
        // property would not be caught at compile time.
        itemCode.LegacyBindings.Add(nameof(itemCode.Text), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.ItemCode");

        section.Add(itemCode);

        var description = new ListLabelledEditText(this.Context, AppStrings.Description).SetAutomationIdForView("Description");

        description.Orientation = Android.Widget.Orientation.Vertical;
        description.IsMultiline = true;
        description.EntrySize = MultilineEntrySize.Large;
        description.LegacyBindings.Add(nameof(description.Text), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.Description");
        // Binding IsEnabled to the parent order's CanUpdate makes the description read-only
        // whenever the order cannot be updated; quantity, unit price and discount use the same
        // path.
        description.LegacyBindings.Add(nameof(description.IsEnabled), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.CanUpdate)}");

        section.Add(description);

        var quantity = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");

        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Quantity rejects negatives, and ClearWhenZero is off here as for unit price and
        // discount.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add(nameof(quantity.Value), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Quantity)}");
        quantity.LegacyBindings.Add(nameof(quantity.IsEnabled), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.CanUpdate)}");

        section.Add(quantity);

        var unitPrice = new ListLabelledNumberEdit(this.Context, AppStrings.UnitPrice).SetAutomationIdForView("UnitPrice");

        unitPrice.DecimalFormat = DecimalFormat.Price;
        // Unit price is the only numeric field here that accepts negative values.
        unitPrice.AllowNegatives = true;
        unitPrice.ClearWhenZero = false;
        unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.UnitPrice)}");
        unitPrice.LegacyBindings.Add(nameof(unitPrice.IsEnabled), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.CanUpdate)}");

        section.Add(unitPrice);

        var discountPercentage = new ListLabelledPercentageEdit(this.Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");

        discountPercentage.AllowNegatives = false;
        discountPercentage.ClearWhenZero = false;
        discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.DiscountPercentage)}");
        discountPercentage.LegacyBindings.Add(nameof(discountPercentage.IsEnabled), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.CanUpdate)}");

        section.Add(discountPercentage);

        var amount = new ListLabelledTextView(this.Context, AppStrings.Amount).SetAutomationIdForView("Amount");

        amount.IsEnabled = false;
        // One-way, so the view never writes to Amount; the converter formats the value as currency
        // text.
        amount.LegacyBindings.Add(nameof(amount.Text), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Amount)}", mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());

        section.Add(amount);

        var taxRate = new ListPickList(this.Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");

        // Options come from MellatraDomainContext.Default.ActiveTaxRates and are listed by their
        // Description.
        taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
        taxRate.DisplayPath = nameof(TaxRateEntity.Description);
        // Evaluated once, not bound: an order with CanUpdate true but HasNoTax also true gives a
        // disabled picker, and later changes to either flag leave it as set here.
        taxRate.IsEnabled = this.ViewModel.PurchaseOrderLine.PurchaseOrder.CanUpdate && !this.ViewModel.PurchaseOrderLine.PurchaseOrder.HasNoTax;
        taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.TaxRate)}");
        // With text no longer following the selected item, the next binding shows the line's own
        // TaxRateDescription.
        taxRate.IsTextBoundToSelectedItem = false;
        taxRate.LegacyBindings.Add(nameof(taxRate.Text), this.ViewModel, $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.TaxRateDescription)}");

        section.Add(taxRate);

        // The picker is added only if IsAccountCodesVisible is true at build time; it receives the
        // value path, the enabled path and the codes to offer.
        if (this.ViewModel.IsAccountCodesVisible)
        {
            section.Add(this.CreateAccountCodePicker($"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.AccountCode)}", $"{nameof(PurchaseOrderLineDetailViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.CanUpdate)}", this.ViewModel.AccountCodesToSelect));
        }

        // Checked once at build time, so the delete button is present only for orders that could
        // be updated then; tapping it calls ViewModel.Delete.
        if (this.ViewModel.PurchaseOrderLine.PurchaseOrder.CanUpdate)
        {
            var delete = new ListButton(this.Context, SystemButtonType.Delete, () => this.ViewModel.Delete()).SetAutomationIdForView("Delete");

            section.Add(delete);
        }
    }
}
