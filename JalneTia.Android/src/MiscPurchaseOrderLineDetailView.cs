/*
 * Builds the edit screen for a miscellaneous purchase order line. The base ToolBarTableView calls
 * InitializeToolBar and InitializeTableView, and this class fills them in. The toolbar's Cancel
 * and Done buttons only forward to the view model. The table is one section whose fields bind by
 * string path into the view model's PurchaseOrderLine, so the view holds no state of its own. An
 * account code picker is appended only when the view model asks for it.
 */
namespace JalneTia;

/// <summary>
/// Preserve with AllMembers keeps the Xamarin linker from stripping members that are reached only
/// through reflection.
/// </summary>
[Preserve(AllMembers = true)]
public class MiscPurchaseOrderLineDetailView : ToolBarTableView<MiscPurchaseOrderLineDetailViewModel>
{
    public MiscPurchaseOrderLineDetailView(MainActivity mainActivity, MiscPurchaseOrderLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.PurchaseOrderLine;
        // Cancel sits on the left and Done on the right; neither closes the screen itself, so
        // dismissal and saving are up to the view model.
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
        // Paths are built with nameof, so this one becomes "PurchaseOrderLine.Description" and a
        // renamed property breaks the build instead of silently breaking the binding.
        description.LegacyBindings.Add(nameof(description.Text), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Description)}");
        mainSection.Add(description);
        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Quantity and discount reject negatives, while unit price accepts them, so a credit line
        // is entered as a negative price.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Quantity)}");
        mainSection.Add(quantity);
        ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice).SetAutomationIdForView("UnitPrice");
        unitPrice.DecimalFormat = DecimalFormat.Price;
        unitPrice.AllowNegatives = true;
        unitPrice.ClearWhenZero = false;
        unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.UnitPrice)}");
        mainSection.Add(unitPrice);
        ListLabelledPercentageEdit discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
        discountPercentage.AllowNegatives = false;
        discountPercentage.ClearWhenZero = false;
        discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.DiscountPercentage)}");
        mainSection.Add(discountPercentage);
        ListLabelledTextView amount = new ListLabelledTextView(Context, AppStrings.Amount).SetAutomationIdForView("Amount");
        // Amount is disabled and bound one way through CurrencyToStringTypeConverter, so it only
        // shows the entity's Amount and never writes back to it.
        amount.IsEnabled = false;
        amount.LegacyBindings.Add(nameof(amount.Text), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Amount)}", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        mainSection.Add(amount);
        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");
        // The choices come from the shared ActiveTaxRates list on MellatraDomainContext.Default,
        // and each is shown by its Description.
        taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
        taxRate.DisplayPath = nameof(TaxRateEntity.Description);
        taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.TaxRate)}");
        // IsEnabled follows the parent order's HasNoTax flag, one way through
        // InvertedBooleanConverter, so the path climbs from the line to its PurchaseOrder.
        taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.HasNoTax)}", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        mainSection.Add(taxRate);

        // IsAccountCodesVisible is read once, while the table is built, so a later change to it
        // neither adds nor removes this row.
        if (ViewModel.IsAccountCodesVisible)
        {
            // The second argument is null here, whereas the supplier invoice line screen passes a
            // path to its invoice's CanUpdate.
            mainSection.Add(CreateAccountCodePicker($"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.AccountCode)}", null, ViewModel.AccountCodesToSelect));
        }
    }
}
