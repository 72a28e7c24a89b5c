/*
 * Builds the editing screen for a miscellaneous invoice template line: a toolbar with Cancel or
 * Remove and Done, and one section of fields bound by property name to the view model's
 * InvoiceTemplateLine. There is no product selector here; description, quantity, unit price,
 * discount and tax rate are entered directly, and the amount is shown read-only.
 */
using Android.Content;
using Android.Views;
using System.ComponentModel;

namespace JalneTia
{
    public class MiscInvoiceTemplateLineDetailView : ToolBarTableView<MiscInvoiceTemplateLineDetailViewModel>
    {
        public MiscInvoiceTemplateLineDetailView(MainActivity mainActivity, MiscInvoiceTemplateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            // Both buttons call ViewModel.Cancel; IsNew, read once when the toolbar is built, only
            // chooses between a Cancel button and a grey Remove button.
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
            // from the view model's AmountLabelText.
            amountTextView.Bindings.Add("Text", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
            section1.Add(amountTextView);

            var taxRatePickList = new ListPickList(Context, AppStrings.TaxRate) { ItemsSource = MellatraDomainContext.Default.ActiveTaxRates, DisplayPath = nameof(TaxRateEntity.Description) };
            taxRatePickList.Bindings.Add("SelectedItem", ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRate));
            // IsEnabled follows the template's HasNoTax through an inverting converter: HasNoTax
            // true gives a disabled picker, false an enabled one, and being a binding it tracks
            // later changes to that flag.
            taxRatePickList.Bindings.Add("IsEnabled", ViewModel.InvoiceTemplateLine.InvoiceTemplate, nameof(InvoiceTemplateEntity.HasNoTax), BindingMode.OneWay, converter: new InvertedBooleanConverter());
            section1.Add(taxRatePickList);
        }
    }
}
