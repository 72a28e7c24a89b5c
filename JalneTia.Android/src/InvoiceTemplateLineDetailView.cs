/*
 * Builds the edit form for one invoice template line. Every field is bound to
 * ViewModel.InvoiceTemplateLine, the toolbar offers Cancel and Done, and lines that already exist
 * also get a delete button. The tax rate picker's enabled state is read once from the parent
 * template's HasNoTax when the form is built.
 */
using Android.Graphics;
using Android.Widget;

namespace JalneTia
{
    public class InvoiceTemplateLineDetailView : ToolBarTableView<InvoiceTemplateLineDetailViewModel>
    {
        public InvoiceTemplateLineDetailView(MainActivity mainActivity, InvoiceTemplateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // The item code is shown but disabled, so it can't be changed here.
            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode) { IsEnabled = false };
            itemCode.LegacyBindings.Add(nameof(itemCode.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.ItemCode));
            section.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description) { Orientation = Orientation.Vertical, IsEnabled = true, IsMultiline = true, EntrySize = MultilineEntrySize.Small };
            description.LegacyBindings.Add(nameof(description.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Description));
            section.Add(description);

            // Quantity rejects negative values while unit price accepts them, so a line can carry
            // a negative price but not a negative count. A zero value stays in the field instead
            // of clearing it.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false, IsEnabled = true };
            quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Quantity));
            section.Add(quantity);

            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false, IsEnabled = true };
            unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.UnitPrice));
            section.Add(unitPrice);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false, IsEnabled = true };
            discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.DiscountPercentage));
            section.Add(discountPercentage);

            // The amount row has no fixed label: its label text comes from the view model's
            // AmountLabelText, and its value is the line's Amount formatted as currency.
            var amount = new ListLabelledTextView(Context) { IsEnabled = false };
            amount.LegacyBindings.Add(nameof(amount.LabelText), ViewModel, nameof(InvoiceTemplateLineDetailViewModel.AmountLabelText));
            amount.LegacyBindings.Add(nameof(amount.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Amount), converter: new CurrencyToStringTypeConverter());

            section.Add(amount);

            // IsEnabled is read once here rather than bound. A later change to the template's
            // HasNoTax therefore does not enable or disable this picker until the form is built
            // again.
            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description",
                IsEnabled = !ViewModel.InvoiceTemplateLine.InvoiceTemplate.HasNoTax,
                IsTextBoundToSelectedItem = false
            };

            // With IsTextBoundToSelectedItem turned off, the picker's text comes from the separate
            // binding to TaxRateDescription, not from the selected rate's Description.
            taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRate));
            taxRate.LegacyBindings.Add(nameof(taxRate.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRateDescription));
            section.Add(taxRate);

            //add delete button only on edit mode, not on when adding new item
            if (ViewModel.InvoiceTemplateLine.EntityState != EntityState.Added)
                section.Add(new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete));
        }
    }
}
