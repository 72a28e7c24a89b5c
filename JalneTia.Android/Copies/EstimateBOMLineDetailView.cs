/*
 * Builds the detail screen for one BOM line of an estimate. The toolbar has a Back button, and a
 * single table section holds fields bound to paths under EstimateBOMLine on the view model. Most
 * editable fields bind IsEnabled to EstimateBOMLine.Estimate.CanUpdate, so the estimate's state
 * decides whether they can be edited. The tax rate picker instead takes a one-time enabled value.
 * Unit cost and gross profit rows are left out entirely in customer mode. Each time the screen is
 * shown, the view model's SendScreenData runs before the base show logic.
 */
using System;

namespace JalneTia
{
    public class EstimateBOMLineDetailView : ToolBarTableView<EstimateBOMLineDetailViewModel>
    {
        public EstimateBOMLineDetailView(MainActivity mainActivity, EstimateBOMLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateBOMLine;

            // Back pops this view from the workspace, passing true to PopFromWorkspace.
            var toolBarButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = toolBarButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var estimateBOMLineSection = new TableViewSection(this.Context);
            tableView.Sections.Add(estimateBOMLineSection);

            var descriptionTextView = new ListLabelledEditText(Context, AppStrings.Description);
            descriptionTextView.Orientation = Android.Widget.Orientation.Vertical;
            descriptionTextView.IsMultiline = true;
            descriptionTextView.EntrySize = MultilineEntrySize.Large;
            // Description binds both its text and its enabled state, so the field turns read-only
            // through binding once the estimate's CanUpdate becomes false.
            descriptionTextView.Bindings.Add("Text", this.ViewModel, "EstimateBOMLine.Description");
            descriptionTextView.Bindings.Add("IsEnabled", this.ViewModel, "EstimateBOMLine.Estimate.CanUpdate");
            estimateBOMLineSection.Add(descriptionTextView);

            var quantityNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
            quantityNumberEdit.DecimalFormat = DecimalFormat.Quantity;
            // Quantity rejects negatives, while unit cost and unit price below allow them.
            // ClearWhenZero is off on every number field on this screen.
            quantityNumberEdit.AllowNegatives = false;
            quantityNumberEdit.ClearWhenZero = false;
            quantityNumberEdit.Bindings.Add("Value", this.ViewModel, "EstimateBOMLine.Quantity");
            quantityNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateBOMLine.Estimate.CanUpdate");
            estimateBOMLineSection.Add(quantityNumberEdit);

            // In customer mode the unit cost row is never added, not merely disabled. The same
            // check gates the gross profit row further down.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var unitCostNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
                unitCostNumberEdit.DecimalFormat = DecimalFormat.Price;
                unitCostNumberEdit.AllowNegatives = true;
                unitCostNumberEdit.ClearWhenZero = false;
                unitCostNumberEdit.Bindings.Add("Value", this.ViewModel, "EstimateBOMLine.UnitCost");
                unitCostNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateBOMLine.Estimate.CanUpdate");
                estimateBOMLineSection.Add(unitCostNumberEdit);
            }

            var unitPriceNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
            unitPriceNumberEdit.DecimalFormat = DecimalFormat.Price;
            unitPriceNumberEdit.AllowNegatives = true;
            unitPriceNumberEdit.ClearWhenZero = false;
            unitPriceNumberEdit.Bindings.Add("Value", this.ViewModel, "EstimateBOMLine.UnitPrice");
            unitPriceNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateBOMLine.Estimate.CanUpdate");
            estimateBOMLineSection.Add(unitPriceNumberEdit);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var grossProfitTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit);
                grossProfitTextView.IsEnabled = false;
                // Gross profit is display-only: the row is disabled and the OneWay binding formats
                // the currency through CurrencyToStringTypeConverter.
                grossProfitTextView.Bindings.Add("Text", this.ViewModel, "EstimateBOMLine.GrossProfit", System.ComponentModel.BindingMode.OneWay, new CurrencyToStringTypeConverter());
                estimateBOMLineSection.Add(grossProfitTextView);
            }
            
            // The total row is built without a label because its LabelText comes from the view
            // model's AmountLabelText binding.
            var totalTextView = new ListLabelledTextView(Context);
            totalTextView.Bindings.Add("LabelText", this.ViewModel, "AmountLabelText");
            totalTextView.IsEnabled = false;
            totalTextView.Bindings.Add("Text", this.ViewModel, "EstimateBOMLine.Amount", System.ComponentModel.BindingMode.OneWay, new CurrencyToStringTypeConverter());
            estimateBOMLineSection.Add(totalTextView);

            var taxRatePickList = new ListPickList(Context, AppStrings.TaxRate);
            // Tax rate choices come from the shared domain context's active tax rates, not from
            // the view model.
            taxRatePickList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
            taxRatePickList.DisplayPath = "Description";
            // This is a plain assignment, not a binding, so it reflects CanUpdate and HasNoTax as
            // they are when the table is built. For example, CanUpdate true and HasNoTax true
            // gives a disabled picker.
            taxRatePickList.IsEnabled = this.ViewModel.EstimateBOMLine.Estimate.CanUpdate && !this.ViewModel.EstimateBOMLine.Estimate.HasNoTax;
            taxRatePickList.Bindings.Add("SelectedItem", this.ViewModel, "EstimateBOMLine.TaxRate");
            // With text decoupled from the selected item, the shown text comes from the line's
            // TaxRateDescription rather than from the picked rate's Description.
            taxRatePickList.IsTextBoundToSelectedItem = false;
            taxRatePickList.Bindings.Add("Text", this.ViewModel, "EstimateBOMLine.TaxRateDescription");
            estimateBOMLineSection.Add(taxRatePickList);
        }

        protected override void OnShow()
        {
            // SendScreenData runs before base.OnShow, and it runs again on every show, not only
            // the first.
            this.ViewModel.SendScreenData();

            base.OnShow();
        }
    }
}
