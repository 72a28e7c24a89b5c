/*
 * Builds the edit form for a labour line on an invoice template, binding work type, description,
 * quantity, unit price, discount, amount and tax rate to ViewModel.InvoiceTemplateLine. Staff
 * whose role can access settings may add a work type from the picker, which is then refreshed. The
 * tax rate picker's enabled state stays bound to the parent template's HasNoTax.
 */
using System;
using Android.Content;
using Android.Widget;

namespace JalneTia
{
    public class LabourInvoiceTemplateLineDetailView : ToolBarTableView<LabourInvoiceTemplateLineDetailViewModel>
    {
        public LabourInvoiceTemplateLineDetailView(MainActivity mainActivity, LabourInvoiceTemplateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
			toolBar.Title = AppStrings.InvoiceLine;
			// The left button depends on IsNew: a new line shows Cancel and an existing one shows
			// Remove. Both call ViewModel.Cancel; only the button type and label differ.
			toolBar.LeftView = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel) : new ToolBarButton(Context, SystemButtonType.Default, AppStrings.Remove, ViewModel.Cancel);
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // ItemsSourceFunc is a delegate, so the work type list is read from ActiveWorkTypes
            // when the picker asks for it rather than being captured at build time.
            var workType = new ListPickList(Context, AppStrings.WorkType) { ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes, DisplayPath = "Name" };
            workType.LegacyBindings.Add(nameof(workType.SelectedItem), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.WorkType));
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                // The picker is refreshed only when AddNewWorkType returns true; when it returns
                // false, the list is left as it is.
                workType.AddButtonClick = async (sender, args) =>
                {
                    if (await ViewModel.AddNewWorkType())
                    {
                        workType.Refresh();
                    }
                };
            }
            section.Add(workType);

            // Required appears only as the hint; this view does no check of its own.
            var description = new ListLabelledEditText(Context, AppStrings.Description) { Hint = AppStrings.Required, Orientation = Orientation.Vertical, IsMultiline = true, EntrySize = MultilineEntrySize.Small };
            description.LegacyBindings.Add(nameof(description.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Description));
            section.Add(description);

            // Negative quantities and discounts are refused, unit prices may be negative, and none
            // of these fields clears itself on zero.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false };
            quantity.LegacyBindings.Add(nameof(quantity.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Quantity));
            section.Add(quantity);

            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false };
            unitPrice.LegacyBindings.Add(nameof(unitPrice.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.UnitPrice));
            section.Add(unitPrice);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false };
            discountPercentage.LegacyBindings.Add(nameof(discountPercentage.Value), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.DiscountPercentage));
            section.Add(discountPercentage);

            var amount = new ListLabelledTextView(Context) { IsEnabled = false };
            amount.LegacyBindings.Add(nameof(amount.LabelText), ViewModel, nameof(InvoiceTemplateLineDetailViewModel.AmountLabelText));
            amount.LegacyBindings.Add(nameof(amount.Text), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.Amount), converter: new CurrencyToStringTypeConverter());

            section.Add(amount);

            var taxRate = new ListPickList(Context, AppStrings.TaxRate) { ItemsSource = MellatraDomainContext.Default.ActiveTaxRates, DisplayPath = "Description" };
            taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel.InvoiceTemplateLine, nameof(InvoiceTemplateLineEntity.TaxRate));
            // InvertedBooleanConverter enables the picker only while HasNoTax is false. Because
            // this is a binding, the picker follows later changes to HasNoTax on the template.
            taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), ViewModel.InvoiceTemplateLine.InvoiceTemplate, nameof(InvoiceTemplateEntity.HasNoTax), converter: new InvertedBooleanConverter());
            section.Add(taxRate);
        }
    }
}
