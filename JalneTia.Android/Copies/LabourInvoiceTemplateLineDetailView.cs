/*
 * Builds the edit screen for one labour invoice template line: work type, description, quantity,
 * unit price, discount, a read-only amount, and tax rate. Unlike the item line screen, it has no
 * delete button. The tax picker's enabled state stays bound to the template's HasNoTax flag rather
 * than being read once.
 */
using System;

namespace JalneTia
{
    public class LabourInvoiceTemplateLineDetailView : ToolBarTableView<LabourInvoiceTemplateLineDetailViewModel>
    {
        public LabourInvoiceTemplateLineDetailView(MainActivity mainActivity, LabourInvoiceTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
        
        /// <summary>
        /// An existing line gets a "Remove" button where a new line gets Cancel, but both call
        /// ViewModel.Cancel; only the label differs.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.LeftView = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel) : new ToolBarButton(Context, SystemButtonType.Default, AppStrings.Remove, ViewModel.Cancel);
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // The list is given as a function, so ActiveWorkTypes is read whenever the picker asks
            // for items, not fixed when the picker is built.
            var workType = new ListPickList(Context, AppStrings.WorkType)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
                DisplayPath = "Name"
            };

            workType.Bindings.Add("SelectedItem", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.WorkType);

            // Only staff whose role can access settings get an add button on the picker.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                // The picker is refreshed only when AddNewWorkType returns true, so a cancelled or
                // failed add leaves the list as it was.
                workType.AddButtonClick = async (object sender, EventArgs args) =>
                {
                    if (await ViewModel.AddNewWorkType())
                    {
                        workType.Refresh();
                    }
                };
            }

            section.Add(workType);

            // None of these editors sets IsEnabled, so they keep the control's default state.
            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Medium
            };
            description.Bindings.Add("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Description);
            section.Add(description);

            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };

            quantity.Bindings.Add("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Quantity);
            section.Add(quantity);

            // Unit price accepts negatives, while quantity and discount do not.
            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitPrice.Bindings.Add("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.UnitPrice);
            section.Add(unitPrice);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            discountPercentage.Bindings.Add("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.DiscountPercentage);
            section.Add(discountPercentage);

            // The label comes from the view model. The value is the line amount, formatted as
            // currency and bound OneWay.
            var lineAmount = new ListLabelledTextView(Context)
            {
                IsEnabled = false
            };
            lineAmount.Bindings.Add("LabelText", () => ViewModel, () => ViewModel.AmountLabelText);
            lineAmount.Bindings.Add("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Amount, BindingMode.OneWay, new CurrencyToStringTypeConverter());
            section.Add(lineAmount);

            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description"
            };

            taxRate.Bindings.Add<TaxRateEntity>("SelectedItem", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.TaxRate);
            // The inverted converter disables the picker when the template has no tax and enables
            // it otherwise. Because the binding follows InvoiceTemplate, the picker updates when
            // HasNoTax changes.
            taxRate.Bindings.Add("IsEnabled", () => ViewModel.InvoiceTemplateLine.InvoiceTemplate, () => ViewModel.InvoiceTemplateLine.InvoiceTemplate.HasNoTax, BindingMode.OneWay, new InvertedBooleanConverter());
            section.Add(taxRate);
        }
    }
}
