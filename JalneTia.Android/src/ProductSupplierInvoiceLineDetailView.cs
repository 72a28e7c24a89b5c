/*
 * Builds the screen for editing a supplier invoice line that is tied to a product. The toolbar's
 * Cancel and Done buttons and the product row's tap only call into the view model. Every other
 * field binds to a property path under SupplierInvoiceLine, so the view holds no state of its own.
 * Amount and the tax picker's enabled flag only read from the entity. The account code picker is
 * added only when IsAccountCodesVisible is true while the table is built.
 */
namespace JalneTia;

/// <summary>
/// Product-based supplier invoice line editor; mirrors the product purchase order line screen,
/// bound to SupplierInvoiceLine.
/// </summary>
[Preserve(AllMembers = true)]
public class ProductSupplierInvoiceLineDetailView : ToolBarTableView<ProductSupplierInvoiceLineDetailViewModel>
{
    public ProductSupplierInvoiceLineDetailView(MainActivity mainActivity, ProductSupplierInvoiceLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    /// <summary>
    /// The view only forwards these taps; whatever Cancel and Done do with the line lives in the
    /// view model.
    /// </summary>
    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = AppStrings.SupplierInvoiceLine;
        ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => {
            ViewModel.Cancel();
        }).SetAutomationIdForView("Cancel");
        toolBar.LeftView = cancelButton;
        ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => {
            ViewModel.Done();
        }).SetAutomationIdForView("Done");
        toolBar.RightView = doneButton;
    }

    /// <summary>
    /// Everything goes in one section, and the order of the Add calls is the order on screen:
    /// product, description, quantity, unit price, discount, amount, tax rate, then the optional
    /// account code picker.
    /// </summary>
    protected override void InitializeTableView(TableView tableView)
    {
        TableViewSection mainSection = new TableViewSection(Context);
        tableView.Sections.Add(mainSection);
        ListLabelledTextView priceListItem = new ListLabelledTextView(Context, AppStrings.Product).SetAutomationIdForView("PriceListItem");
        priceListItem.Hint = AppStrings.Required;
        // Arrow marks the row as a navigation target; the tap runs SelectProduct rather than
        // editing text in place.
        priceListItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        priceListItem.ItemClick += (s, e) => {
            ViewModel.SelectProduct();
        };
        // Displays the product code of the bound Product.
        priceListItem.DisplayPath = nameof(ProductEntity.ProductCode);
        // This binding has no mode argument, the same form as the editable fields below, so the
        // row shows whichever Product the view model puts on the line after SelectProduct.
        priceListItem.LegacyBindings.Add(nameof(priceListItem.SelectedItem), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Product)}");
        mainSection.Add(priceListItem);
        // Both the product row and the description carry the Required hint, so the product code
        // alone does not stand in for the description text.
        ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
        description.Hint = AppStrings.Required;
        description.Orientation = Orientation.Vertical;
        description.IsMultiline = true;
        description.EntrySize = MultilineEntrySize.Medium;
        description.LegacyBindings.Add(nameof(description.Text), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Description)}");
        mainSection.Add(description);
        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Only price may be negative; quantity is held at zero or above.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Quantity)}");
        mainSection.Add(quantity);
        // The Price decimal format here differs from the Quantity format above; with negatives
        // allowed, a line such as quantity 2 at unit price -5.00 can be entered.
        ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice).SetAutomationIdForView("UnitPrice");
        unitPrice.DecimalFormat = DecimalFormat.Price;
        unitPrice.AllowNegatives = true;
        unitPrice.ClearWhenZero = false;
        unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.UnitPrice)}");
        mainSection.Add(unitPrice);
        // Discount rejects negatives, as quantity does, and also keeps ClearWhenZero off like the
        // other number fields.
        ListLabelledPercentageEdit discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
        discountPercentage.AllowNegatives = false;
        discountPercentage.ClearWhenZero = false;
        discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.DiscountPercentage)}");
        mainSection.Add(discountPercentage);
        ListLabelledTextView amount = new ListLabelledTextView(Context, AppStrings.Amount).SetAutomationIdForView("Amount");
        // Amount is shown one-way as currency; its value comes from the entity.
        amount.IsEnabled = false;
        amount.LegacyBindings.Add(nameof(amount.Text), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.Amount)}", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        mainSection.Add(amount);
        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");
        // The choices come from ActiveTaxRates on the shared default domain context, the same
        // source every line screen uses, and each is listed by its Description.
        taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
        taxRate.DisplayPath = nameof(TaxRateEntity.Description);
        // The selected rate binds to the line's TaxRate with no mode given, like the other
        // editors. The enabled binding below is a separate one-way binding on the same picker.
        taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.TaxRate)}");
        // Tax picker follows the parent invoice HasNoTax flag inverted, so it is enabled only when
        // the invoice carries tax.
        taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel, $"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.SupplierInvoice)}.{nameof(SupplierInvoiceEntity.HasNoTax)}", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        mainSection.Add(taxRate);
        // Checked only once while building.
        if (ViewModel.IsAccountCodesVisible)
        {
            // Null second argument, unlike the free-text supplier invoice screen, which passes the
            // invoice CanUpdate path.
            mainSection.Add(CreateAccountCodePicker($"{nameof(ViewModel.SupplierInvoiceLine)}.{nameof(SupplierInvoiceLineEntity.AccountCode)}", null ,ViewModel.AccountCodesToSelect));
        }
    }
}
