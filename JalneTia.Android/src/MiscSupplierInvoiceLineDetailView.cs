/*
 * Builds the edit screen for a miscellaneous supplier invoice line. Its fields and toolbar match
 * the purchase order line screens, but every field binds into the view model's
 * SupplierInvoiceLine, and tax and account code state are read from the parent SupplierInvoice.
 * The base ToolBarTableView drives the two overrides. Edits go straight into the bound entity, and
 * Cancel or Done pass control to the view model.
 */
namespace JalneTia;

/// <summary>
/// Preserve with AllMembers stops the linker from removing members that are used only by
/// reflection.
/// </summary>
[Preserve(AllMembers = true)]
public class MiscSupplierInvoiceLineDetailView : ToolBarTableView<MiscSupplierInvoiceLineDetailViewModel>
{
    public MiscSupplierInvoiceLineDetailView(MainActivity mainActivity, MiscSupplierInvoiceLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.SupplierInvoiceLine;
        // Both buttons carry automation ids, "Cancel" and "Done", so UI tests can find them; the
        // actions only call into the view model.
        ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => {
            ViewModel.Cancel();
        }).SetAutomationIdForView("Cancel");
        toolBar.LeftView = cancelButton;
        ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => {
            ViewModel.Done();
        }).SetAutomationIdForView("Done");
        toolBar.RightView = doneButton;
    }

    protected override void InitializeTableView(TableView tableView)
    {
        TableViewSection mainSection = new TableViewSection(Context);
        tableView.Sections.Add(mainSection);
        ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
        description.Hint = AppStrings.Required;
        description.Orientation = Orientation.Vertical;
        description.IsMultiline = true;
        description.EntrySize = MultilineEntrySize.Medium;
        // This path resolves to "SupplierInvoiceLine.Description", and a required hint marks the
        // field as mandatory to the user.
        description.LegacyBindings.Add(nameof(description.Text), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Description)}");
        mainSection.Add(description);
        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Negative quantities and negative discount percentages are refused by their editors, but
        // a negative unit price is allowed.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Quantity)}");
        mainSection.Add(quantity);
        ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice).SetAutomationIdForView("UnitPrice");
        unitPrice.DecimalFormat = DecimalFormat.Price;
        // The price editor uses DecimalFormat.Price, while quantity uses DecimalFormat.Quantity,
        // so the two can show different precision.
        unitPrice.AllowNegatives = true;
        unitPrice.ClearWhenZero = false;
        unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.UnitPrice)}");
        mainSection.Add(unitPrice);
        ListLabelledPercentageEdit discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
        discountPercentage.AllowNegatives = false;
        discountPercentage.ClearWhenZero = false;
        discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.DiscountPercentage)}");
        mainSection.Add(discountPercentage);
        ListLabelledTextView amount = new ListLabelledTextView(Context, AppStrings.Amount).SetAutomationIdForView("Amount");
        // Disabled and one-way, the amount row is a formatted readout of the entity's Amount
        // through CurrencyToStringTypeConverter.
        amount.IsEnabled = false;
        amount.LegacyBindings.Add(nameof(amount.Text), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Amount)}", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        mainSection.Add(amount);
        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");
        // Tax choices are the shared ActiveTaxRates list on MellatraDomainContext.Default,
        // labelled by each rate's Description.
        taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
        taxRate.DisplayPath = nameof(TaxRateEntity.Description);
        taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.TaxRate)}");
        // Enablement comes from SupplierInvoice.HasNoTax on the parent invoice, passed one way
        // through InvertedBooleanConverter.
        taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.SupplierInvoice)}.{nameof(SupplierInvoiceEntity.HasNoTax)}", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        mainSection.Add(taxRate);
        // This is checked only at build time, so the account code row exists for the screen's
        // whole life or not at all.
        if (ViewModel.IsAccountCodesVisible)
        {
            // Unlike the purchase order line screens, which pass null, this call also passes the
            // path "SupplierInvoiceLine.SupplierInvoice.CanUpdate" as its second argument.
            mainSection.Add(CreateAccountCodePicker($"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.AccountCode)}", $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.SupplierInvoice)}.{nameof(SupplierInvoiceEntity.CanUpdate)}", ViewModel.AccountCodesToSelect));
        }
    }
}
