/*
 * Builds the editing screen for a product invoice template line: a toolbar with Cancel or Remove
 * and Done, then a product selector followed by description, quantity, unit price, discount,
 * amount and tax rate rows, each bound by property name to the view model's InvoiceTemplateLine.
 * Choosing a product goes through ViewModel.SelectProduct, and SendScreenData runs on every show,
 * before the base show logic.
 */
using Android.Views;

namespace JalneTia
{
    public class ProductInvoiceTemplateLineDetailView : ToolBarTableView<ProductInvoiceTemplateLineDetailViewModel>
    {
        public ProductInvoiceTemplateLineDetailView(MainActivity mainActivity, ProductInvoiceTemplateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            // Both buttons call ViewModel.Cancel; IsNew, read once here, only decides whether it
            // appears as Cancel or as a grey Remove button.
            toolBar.LeftView = ViewModel.IsNew
                ? (View)new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel)
                : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => ViewModel.Cancel());
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            // Section 1.1

            var productTextView = new ListLabelledTextView(Context, AppStrings.Product) { Hint = AppStrings.Required, RightItemAccessoryType = ListItemAccessoryType.Arrow, DisplayPath = "ProductCode" };
            // Tapping only asks the view model to choose a product; the row's text follows the
            // SelectedItem binding to InvoiceTemplateLine.Product.
            productTextView.ItemClick += (s, e) => ViewModel.SelectProduct();
            productTextView.Bindings.Add("SelectedItem", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Product));
            section1.Add(productTextView);

            var descriptionTextView = new ListLabelledEditText(Context, AppStrings.Description) { Hint = AppStrings.Required, Orientation = global::Android.Widget.Orientation.Vertical, IsMultiline = true, EntrySize = MultilineEntrySize.Xlarge };
            descriptionTextView.Bindings.Add("Text", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Description));
            section1.Add(descriptionTextView);

            // Section 1.2

            var quantityEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false };
            quantityEdit.Bindings.Add("Value", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Quantity));
            section1.Add(quantityEdit);

            // Unit price accepts negatives, while quantity and discount do not.
            var unitPriceEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false };
            unitPriceEdit.Bindings.Add("Value", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.UnitPrice));
            section1.Add(unitPriceEdit);


            var discountPercentageEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false };
            discountPercentageEdit.Bindings.Add("Value", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.DiscountPercentage));
            section1.Add(discountPercentageEdit);

            var amountTextView = new ListLabelledTextView(Context) { IsEnabled = false };
            amountTextView.Bindings.Add("LabelText", ViewModel, nameof(ViewModel.AmountLabelText));
            // Amount is read-only and formatted as currency by the converter; its label text comes
            // from the view model.
            amountTextView.Bindings.Add("Text", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
            section1.Add(amountTextView);

            var taxRatePickList = new ListPickList(Context, AppStrings.TaxRate) { ItemsSource = MellatraDomainContext.Default.ActiveTaxRates, DisplayPath = nameof(TaxRateEntity.Description) };
            taxRatePickList.Bindings.Add("SelectedItem", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRate));
            // IsEnabled is bound to the template's HasNoTax through an inverting converter, so
            // HasNoTax true disables the picker and false enables it, and later changes to the
            // flag are followed.
            taxRatePickList.Bindings.Add("IsEnabled", ViewModel.InvoiceTemplateLine.InvoiceTemplate, nameof(InvoiceTemplateEntity.HasNoTax), BindingMode.OneWay, converter: new InvertedBooleanConverter());
            section1.Add(taxRatePickList);
        }

        protected override void OnShow()
        {
            // SendScreenData runs before base.OnShow, on every show of this screen.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
