/*
 * Builds the edit screen for a purchase order line tied to a product. It is the miscellaneous line
 * screen with a product row added at the top. Tapping that row asks the view model to pick a
 * product, and the chosen Product comes back through a binding that shows its ProductCode. The
 * remaining rows bind into the view model's PurchaseOrderLine as on the miscellaneous screen.
 * Cancel and Done in the toolbar forward to the view model, and the base ToolBarTableView drives
 * both overrides.
 */
namespace JalneTia;

/// <summary>
/// Preserve with AllMembers keeps linker trimming from removing members that are reached only by
/// reflection.
/// </summary>
[Preserve(AllMembers = true)]
public class ProductPurchaseOrderLineDetailView : ToolBarTableView<ProductPurchaseOrderLineDetailViewModel>
{
    public ProductPurchaseOrderLineDetailView(MainActivity mainActivity, ProductPurchaseOrderLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.PurchaseOrderLine;
        // Both toolbar buttons only forward to the view model and are tagged "Cancel" and "Done"
        // for UI automation.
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
        // The row is labelled Product but tagged "PriceListItem", and tests locate it by that tag.
        ListLabelledTextView priceListItem = new ListLabelledTextView(Context, AppStrings.Product).SetAutomationIdForView("PriceListItem");
        priceListItem.Hint = AppStrings.Required;
        priceListItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        // A tap does not change the line here; SelectProduct is responsible for choosing a
        // product, and the result reaches this row only through the SelectedItem binding below.
        priceListItem.ItemClick += (s, e) => {
            ViewModel.SelectProduct();
        };
        // DisplayPath names the property of the selected item that is shown, so a selected product
        // appears as its ProductCode.
        priceListItem.DisplayPath = nameof(ProductEntity.ProductCode);
        // SelectedItem binds to "PurchaseOrderLine.Product", so when the line's product changes,
        // the row's displayed code follows.
        priceListItem.LegacyBindings.Add(nameof(priceListItem.SelectedItem), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Product)}");
        mainSection.Add(priceListItem);
        ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
        description.Hint = AppStrings.Required;
        description.Orientation = Orientation.Vertical;
        description.IsMultiline = true;
        description.EntrySize = MultilineEntrySize.Medium;
        // Description stays editable after a product is picked, and its binding path is
        // "PurchaseOrderLine.Description".
        description.LegacyBindings.Add(nameof(description.Text), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Description)}");
        mainSection.Add(description);
        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Quantity and discount refuse negatives; unit price, set up below, is the only numeric
        // field that accepts them.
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
        amount.IsEnabled = false;
        // The amount row is disabled and bound one way through CurrencyToStringTypeConverter, so
        // it never writes back to the line.
        amount.LegacyBindings.Add(nameof(amount.Text), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.Amount)}", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        mainSection.Add(amount);
        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");
        taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
        taxRate.DisplayPath = nameof(TaxRateEntity.Description);
        taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.TaxRate)}");
        // The tax picker's enablement reads HasNoTax from the line's parent PurchaseOrder, one way
        // through InvertedBooleanConverter.
        taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel, $"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.PurchaseOrder)}.{nameof(PurchaseOrderEntity.HasNoTax)}", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        mainSection.Add(taxRate);

        // The picker is added only if IsAccountCodesVisible is true at build time, and it receives
        // null as its second argument, as on the miscellaneous order line screen.
        if (ViewModel.IsAccountCodesVisible)
        {
            mainSection.Add(CreateAccountCodePicker($"{nameof(ViewModel.PurchaseOrderLine)}.{nameof(PurchaseOrderLineEntity.AccountCode)}", null, ViewModel.AccountCodesToSelect));
        }
    }
}
