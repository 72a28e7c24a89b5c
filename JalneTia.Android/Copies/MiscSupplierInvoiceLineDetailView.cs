/*
 * Builds the edit screen for one supplier invoice line that has no product. The toolbar's Cancel
 * and Done buttons hand control to the view model. The table's rows are bound to paths under the
 * view model's SupplierInvoiceLine, so edits flow back through the bindings and nothing is copied
 * by hand. Rows appear in the order they are added. The account code row is added only if the view
 * model allows it when the table is built.
 */
using System.Drawing;
using Android.Views;
using Android.Widget;
using Color = Android.Graphics.Color;
using JalneTia.Common;


namespace JalneTia
{
  /// <summary>
  /// A screen to enter/edit details of a supplier invoice line.
  /// </summary>
  public class MiscSupplierInvoiceLineDetailView : ToolBarTableView<MiscSupplierInvoiceLineDetailViewModel>
  {
    public MiscSupplierInvoiceLineDetailView(MainActivity mainActivity, MiscSupplierInvoiceLineDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    /// <summary>
    /// Cancel sits on the left and Done on the right. Each only forwards to the view model, which
    /// decides what closing the screen means.
    /// </summary>
    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.SupplierInvoiceLine;

      var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
      toolBar.LeftView = cancelButton;

      var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
      toolBar.RightView = doneButton;
    }

    protected override void InitializeTableView(TableView tableView)
    {
      var section_data = new TableViewSection(Context);
      tableView.Sections.Add(section_data);


      // Multiline vertical entry for the free-text description. The hint marks it as required, but
      // this view enforces nothing.
      var description = new ListLabelledEditText(Context, AppStrings.Description)
      {
        Hint = AppStrings.Required,
        Orientation = Orientation.Vertical,
        IsMultiline = true,
        EntrySize = MultilineEntrySize.Large
      };
      description.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.Description");
      section_data.Add(description);

      // Quantity cannot be negative. ClearWhenZero is off here and on the price and discount rows,
      // so zero is kept as a value.
      var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
      {
        DecimalFormat = DecimalFormat.Quantity,
        AllowNegatives = false,
        ClearWhenZero = false,
      };
      quantity.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.Quantity");
      section_data.Add(quantity);

      // Unlike quantity and discount, unit price accepts negative values.
      var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
      {
        DecimalFormat = DecimalFormat.Price,
        AllowNegatives = true,
        ClearWhenZero = false,
      };
      unitPrice.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.UnitPrice");
      section_data.Add(unitPrice);

      var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
      {
        AllowNegatives = false,
        ClearWhenZero = false,
      };
      discountPercentage.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.DiscountPercentage");
      section_data.Add(discountPercentage);

      // The amount row is disabled and bound one-way through a currency converter. It only shows
      // the line's Amount and never writes it.
      var amount = new ListLabelledTextView(Context, AppStrings.Amount)
      {
        IsEnabled = false
      };
      amount.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
      section_data.Add(amount);

      var taxRate = new ListPickList(Context, AppStrings.TaxRate)
      {
        ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
        DisplayPath = "Description",
      };
      taxRate.Bindings.Add("SelectedItem", ViewModel, "SupplierInvoiceLine.TaxRate");
      // Whether the tax rate can be picked depends on the parent invoice's HasNoTax flag, passed
      // through InvertedBooleanConverter. The binding is one-way, so the picker never changes that
      // flag.
      taxRate.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.HasNoTax", BindingMode.OneWay,
        new InvertedBooleanConverter());
      section_data.Add(taxRate);

      // IsAccountCodesVisible is read once while the table is built. Changing it later does not
      // add or remove the picker.
      if (ViewModel.IsAccountCodesVisible)
      {
        // Enabling of the account code picker follows the invoice's CanUpdate path.
        section_data.Add(CreateAccountCodePicker(
                            "SupplierInvoiceLine.AccountCode", "SupplierInvoiceLine.SupplierInvoice.CanUpdate",
                            ViewModel.AccountCodesToSelect));
      }
    }

	protected override void OnShow()
	{
		// Screen data is sent before the base show logic runs.
		ViewModel.SendScreenData();
		base.OnShow();
    }
	}
}
