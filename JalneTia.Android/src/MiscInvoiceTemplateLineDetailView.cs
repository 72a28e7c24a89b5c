/*
 * Builds the edit form for an invoice template line with description, quantity, unit price,
 * discount, amount and tax rate, all bound to ViewModel.InvoiceTemplateLine. It has no work type
 * picker and no delete row. Whether the line is new decides the left toolbar button.
 */
using Android.Content;
using Android.Widget;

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
			// A new line gets Cancel; an existing line gets a DefaultGrey Remove button, which
			// calls ViewModel.Cancel just like the Cancel button.
			toolBar.LeftView = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel) : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.Cancel);
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // Required appears only as the hint; the form itself does not enforce it.
            var description = new ListLabelledEditText(Context, AppStrings.Description) { Hint = AppStrings.Required, Orientation = Orientation.Vertical, IsMultiline = true, EntrySize = MultilineEntrySize.Small };
            description.LegacyBindings.Add(nameof(description.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Description));
            section.Add(description);

            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false };
            quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Quantity));
            section.Add(quantity);

            // Unlike quantity and discount, unit price accepts negative values.
            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false };
            unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.UnitPrice));
            section.Add(unitPrice);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false };
            discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.DiscountPercentage));
            section.Add(discountPercentage);

            // The label comes from the view model's AmountLabelText and the value is the line's
            // Amount formatted as currency. The row is disabled, so it only displays.
            var amount = new ListLabelledTextView(Context) { IsEnabled = false };
            amount.LegacyBindings.Add(nameof(amount.LabelText), ViewModel, nameof(InvoiceTemplateLineDetailViewModel.AmountLabelText));
            amount.LegacyBindings.Add(nameof(amount.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Amount), converter: new CurrencyToStringTypeConverter());

            section.Add(amount);

            // The choices are the domain context's active tax rates, shown by their Description.
            var taxRate = new ListPickList(Context, AppStrings.TaxRate) { ItemsSource = MellatraDomainContext.Default.ActiveTaxRates, DisplayPath = "Description" };
            taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRate));
            // Through InvertedBooleanConverter, the picker is enabled only while the template's
            // HasNoTax is false, and it follows later changes to that value.
            taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel.InvoiceTemplateLine.InvoiceTemplate, nameof(InvoiceTemplateEntity.HasNoTax), converter: new InvertedBooleanConverter());
            section.Add(taxRate);
        }
    }
}
