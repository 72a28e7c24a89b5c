/*
 * Builds the edit screen for one invoice template line as a single section of controls bound to
 * ViewModel.InvoiceTemplateLine. Cancel and Done in the toolbar go to the view model, and a delete
 * button appears unless the line is already deleted.
 */
namespace JalneTia
{
    public class InvoiceTemplateLineDetailView : ToolBarTableView<InvoiceTemplateLineDetailViewModel>
    {
        public InvoiceTemplateLineDetailView(MainActivity mainActivity, InvoiceTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
        
        /// <summary>
        /// The title is the fixed InvoiceLine string, not bound to any data.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // The item code is read only. Its binding still uses the default mode, unlike the
            // OneWay amount below.
            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode)
            {
                IsEnabled = false
            };
            itemCode.Bindings.Add<string>("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.ItemCode);
            section.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Orientation = Android.Widget.Orientation.Vertical,
                IsEnabled = true,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Medium
            };
            description.Bindings.Add<string>("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Description);
            section.Add(description);

            // Quantity rejects negatives. Unit price, below, accepts them, so a negative line
            // value can only come from the price.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };

            quantity.Bindings.Add<decimal?>("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Quantity);
            section.Add(quantity);

            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false,
                IsEnabled = true
            };
            unitPrice.Bindings.Add("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.UnitPrice);
            section.Add(unitPrice);

            // The discount percentage also rejects negatives.
            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            discountPercentage.Bindings.Add("Value", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.DiscountPercentage);
            section.Add(discountPercentage);

            // Both the label and the value are bound. The label text comes from the view model and
            // the amount from the line, formatted as currency and never written back.
            var lineAmount = new ListLabelledTextView(Context)
            {
                IsEnabled = false
            };
            lineAmount.Bindings.Add("LabelText", () => ViewModel, () => ViewModel.AmountLabelText);
            lineAmount.Bindings.Add("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.Amount, BindingMode.OneWay, new CurrencyToStringTypeConverter());
            section.Add(lineAmount);

            // IsEnabled is read once here from the parent template's HasNoTax. A later change to
            // HasNoTax does not re-enable or disable the picker on this screen.
            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description",
                IsEnabled = !ViewModel.InvoiceTemplateLine.InvoiceTemplate.HasNoTax,
                IsTextBoundToSelectedItem = false
            };
            // IsTextBoundToSelectedItem is false, so the picker's text comes from the separate
            // TaxRateDescription binding on the next line, not from the selected rate.
            taxRate.Bindings.Add("SelectedItem", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.TaxRate);
            taxRate.Bindings.Add("Text", () => ViewModel.InvoiceTemplateLine, () => ViewModel.InvoiceTemplateLine.TaxRateDescription);
            section.Add(taxRate);

            // The delete button calls ViewModel.Delete directly and is left out when the line is
            // already in the Deleted state.
            if (ViewModel.InvoiceTemplateLine.EntityState != EntityState.Deleted)
            {
                section.Add(new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete));
            }
        }

        /// <summary>
        /// Sends screen data before the base OnShow runs.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
