/*
 * Builds the edit screen for a supplier invoice line tied to a product. It is laid out like the
 * miscellaneous line screen, with a product row added first. Tapping the product row asks the view
 * model to choose a product, and the row shows the bound Product by its ProductCode. Other rows
 * bind to paths under SupplierInvoiceLine. The amount row only displays a value. The tax rate
 * row's enabled state comes from the invoice's HasNoTax flag.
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
  public class ProductSupplierInvoiceLineDetailView : ToolBarTableView<ProductSupplierInvoiceLineDetailViewModel>
  {
    public ProductSupplierInvoiceLineDetailView(MainActivity mainActivity, ProductSupplierInvoiceLineDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    /// <summary>
    /// Cancel and Done only forward to the view model; how the line is saved or discarded is
    /// decided there.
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

      // The product row is not typed into. It shows the selected item's ProductCode and an arrow
      // accessory to show it opens another selection.
      var product = new ListLabelledTextView(Context, AppStrings.Product)
      {
        Hint = AppStrings.Required,
        RightItemAccessoryType = ListItemAccessoryType.Arrow,
        DisplayPath = "ProductCode"
      };
      // Choosing a product is handed to the view model. The SelectedItem binding then shows
      // whatever Product the line ends up with.
      product.ItemClick += (s, e) => ViewModel.SelectProduct();
      product.Bindings.Add("SelectedItem", ViewModel, "SupplierInvoiceLine.Product");
      section_data.Add(product);

      var description = new ListLabelledEditText(Context, AppStrings.Description)
      {
        Hint = AppStrings.Required,
        Orientation = Orientation.Vertical,
        IsMultiline = true,
        EntrySize = MultilineEntrySize.Large
      };
      description.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.Description");
      section_data.Add(description);

      // Quantity cannot be negative. Unit price, below, can.
      var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
      {
        DecimalFormat = DecimalFormat.Quantity,
        AllowNegatives = false,
        ClearWhenZero = false,
      };
      quantity.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.Quantity");
      section_data.Add(quantity);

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

      // Disabled and bound one-way through a currency converter, so Amount is shown but never
      // edited here.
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
      // The picker's IsEnabled follows the invoice's HasNoTax flag through
      // InvertedBooleanConverter, one-way only.
      taxRate.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.HasNoTax", BindingMode.OneWay,
        new InvertedBooleanConverter());
      section_data.Add(taxRate);

      // Checked once when the table is built. Unlike the miscellaneous line screen, the picker
      // gets no enable path; isEnabledPath is passed as null.
      if (ViewModel.IsAccountCodesVisible)
      {
        section_data.Add(CreateAccountCodePicker(
          "SupplierInvoiceLine.AccountCode", isEnabledPath: null,
          accountCodesToSelect: ViewModel.AccountCodesToSelect));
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
