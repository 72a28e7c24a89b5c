/*
 * Edit form for one invoice template line, with a single table section whose rows are bound to the
 * view model's InvoiceTemplateLine. The toolbar's right button is Done, and its left button
 * depends on whether the line is new. Product is chosen through the view model rather than typed,
 * the amount is display-only, and whether the tax rate can be picked depends on the parent invoice
 * template.
 */
using Android.Widget;
using Mellatra.Core;
using JalneTia.Common;
using static Android.Widget.ListView;

namespace JalneTia
{
    /// <remarks />
    public class ProductInvoiceTemplateLineDetailView : ToolBarTableView<ProductInvoiceTemplateLineDetailViewModel>
    {

        /// <remarks />
        public ProductInvoiceTemplateLineDetailView(MainActivity mainActivity, ProductInvoiceTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        /// <remarks />
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;

            // Both variants call ViewModel.Cancel, so only the label differs: Cancel for a new
            // line and Remove for an existing one.
            toolBar.LeftView = this.ViewModel.IsNew
                ? new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.Cancel)
                : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, this.ViewModel.Cancel);

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
        }

        /// <remarks />
        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);

            tableView.Sections.Add(section);

            var listProduct = new ListLabelledTextView(Context, AppStrings.Product)
            {
                Hint = AppStrings.Required,
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
                DisplayPath = "ProductCode"
            };
            // The product row is not edited in place. Tapping it asks the view model to select a
            // product, and the row shows the bound Product by its ProductCode.
            listProduct.ItemClick += (s, e) => this.ViewModel.SelectProduct();
            listProduct.LegacyBindings.Add("SelectedItem", this.ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Product));
            section.Add(listProduct);

            var listDescription = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Small,
            };
            listDescription.LegacyBindings.Add(nameof(ListLabelledEditText.Text), this.ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Description));
            section.Add(listDescription);

            // Quantity rejects negatives, while the unit price row below allows them. Neither row
            // clears itself when the value is zero.
            var listQuantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            listQuantity.LegacyBindings.Add("Value", this.ViewModel.InvoiceTemplateLine, "Quantity");
            section.Add(listQuantity);

            var listUnitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            listUnitPrice.LegacyBindings.Add("Value", this.ViewModel.InvoiceTemplateLine, "UnitPrice");
            section.Add(listUnitPrice);

            // The discount percentage also rejects negatives and keeps a zero value.
            var listDiscountPecentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            listDiscountPecentage.LegacyBindings.Add("Value", this.ViewModel.InvoiceTemplateLine, "DiscountPercentage");
            section.Add(listDiscountPecentage);

            // The amount row is disabled and has no fixed label. Its label comes from the view
            // model's AmountLabelText, and its text comes one way from the line's Amount,
            // formatted by the currency converter.
            var listAmount = new ListLabelledTextView(Context)
            {
                IsEnabled = false
            };
            listAmount.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
            listAmount.LegacyBindings.Add("Text", this.ViewModel.InvoiceTemplateLine, "Amount", LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
            section.Add(listAmount);

            // The choices come from the domain context's active tax rates, each shown by its
            // Description.
            var listTaxRates = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description",
            };
            listTaxRates.LegacyBindings.Add("SelectedItem", this.ViewModel.InvoiceTemplateLine, "TaxRate");
            // InvertedBooleanConverter flips HasNoTax on the line's InvoiceTemplate. When HasNoTax
            // is true the picker is disabled, and when it is false the picker is enabled.
            listTaxRates.LegacyBindings.Add("IsEnabled", this.ViewModel.InvoiceTemplateLine.InvoiceTemplate, "HasNoTax", LegacyBindingMode.OneWay, typeConverter: new InvertedBooleanConverter());
            section.Add(listTaxRates);
        }
    }
}
