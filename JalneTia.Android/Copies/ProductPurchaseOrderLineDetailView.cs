/*
 * Edits one product-based purchase-order line in a single section. The section holds a product
 * selector, description, quantity, unit price, discount percentage, a read-only amount, tax rate
 * and, when enabled, an account code. Each field binds to a property under the view model's
 * PurchaseOrderLine path. The product itself is chosen through the view model's SelectProduct
 * rather than typed in. The Cancel and Done buttons in the toolbar hand control back to the view
 * model's Cancel and Done.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using JalneTia.Common.Entities;
using JalneTia.Common.Localization;

namespace JalneTia
{
    public class ProductPurchaseOrderLineDetailView : ToolBarTableView<ProductPurchaseOrderLineDetailViewModel>
    {
        public ProductPurchaseOrderLineDetailView(MainActivity mainActivity, ProductPurchaseOrderLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.PurchaseOrderLine;
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;
            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            #region Detail Section
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            // Product
            var product = new ListLabelledTextView(Context, AppStrings.Product)
            {
                Hint = AppStrings.Required,
                RightItemAccessoryType = ListItemAccessoryType.Arrow
            };
            // Tapping the row only asks the view model to pick a product. The row shows the bound
            // Product by its ProductCode, so any new choice reaches the row through the
            // SelectedItem binding.
            product.ItemClick += (s, e) => ViewModel.SelectProduct();
            product.DisplayPath = nameof(ProductEntity.ProductCode);
            product.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrderLine.Product");
            section1.Add(product);

            // Description
            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Three
            };
            // The description stays editable even after a product is selected.
            description.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.Description");
            section1.Add(description);

            // Quantity
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            // Quantity rejects negatives and shows zero instead of clearing it. Unit price below
            // accepts negatives.
            quantity.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.Quantity");
            section1.Add(quantity);

            // Unit Price
            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitPrice.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.UnitPrice");
            section1.Add(unitPrice);

            // Discount Percentage
            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            // A negative discount is rejected, and a zero discount stays shown as zero.
            discountPercentage.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.DiscountPercentage");
            section1.Add(discountPercentage);

            // Amount
            var amount = new ListLabelledTextView(Context, AppStrings.Amount)
            {
                IsEnabled = false
            };
            // Amount is for display only: it is bound one-way, formatted as currency and disabled.
            amount.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            section1.Add(amount);

            // Tax Rate
            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = nameof(TaxRateEntity.Description)
            };
            taxRate.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrderLine.TaxRate");
            // The picker lists the active tax rates by description. The inverted converter
            // disables it whenever the parent purchase order's HasNoTax is true.
            taxRate.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrderLine.PurchaseOrder.HasNoTax", BindingMode.OneWay,
                new InvertedBooleanConverter());
            section1.Add(taxRate);

            // Account Codes
            if (ViewModel.IsAccountCodesVisible)
            {
                // Whether the account-code picker appears is decided once, from
                // IsAccountCodesVisible, when the table is built.
                section1.Add(CreateAccountCodePicker("PurchaseOrderLine.AccountCode", null, ViewModel.AccountCodesToSelect));
            }
            #endregion
        }

        protected override void OnShow()
        {
            // Screen data is sent through the view model before the base show logic runs.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
