/*
 * Builds the detail screen for an estimate line; its layout depends on whether the line's CostType
 * is BOM, checked once at build time. A BOM line gets unit cost and unit price fixed as read-only,
 * plus a list of its BOM components whose rows open EditEstimateBOMLine. Other lines get a tax
 * rate picker instead. Customer mode drops the unit cost and gross profit rows. The sections run
 * in this order: item code and description, pricing details, BOM components if any, more options
 * with a line group picker, and a delete button only when the estimate could be updated at build
 * time.
 */
using System;

namespace JalneTia
{
    public class EstimateLineDetailv2View : ToolBarTableView<EstimateLineDetailv2ViewModel>
    {
        public EstimateLineDetailv2View(MainActivity mainActivity, EstimateLineDetailv2ViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;

            var leftToolBarButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = leftToolBarButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Read once, so a later change to CostType does not rebuild this layout.
            var isBOMSection = this.ViewModel.EstimateLine.CostType == EstimateLineCostType.BOM;

            var estimateLineSection = new TableViewSection(this.Context);
            tableView.Sections.Add(estimateLineSection);

            var itemCodeTextView = new ListLabelledTextView(Context, AppStrings.ItemCode);
            itemCodeTextView.IsEnabled = false;
            // Item code is shown read-only and has no CanUpdate binding.
            itemCodeTextView.Bindings.Add("Text", this.ViewModel, "EstimateLine.ItemCode");
            estimateLineSection.Add(itemCodeTextView);

            var descriptionTextView = new ListLabelledEditText(Context, AppStrings.Description);
            descriptionTextView.Orientation = Android.Widget.Orientation.Vertical;            
            descriptionTextView.IsMultiline = true;
            descriptionTextView.EntrySize = MultilineEntrySize.Large;
            descriptionTextView.Bindings.Add("Text", this.ViewModel, "EstimateLine.Description");
            descriptionTextView.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
            estimateLineSection.Add(descriptionTextView);

            var pricingDetailsSection = new TableViewSection(this.Context, AppStrings.PricingDetails);
            tableView.Sections.Add(pricingDetailsSection);

            var quantityNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
            quantityNumberEdit.DecimalFormat = DecimalFormat.Quantity;
            quantityNumberEdit.AllowNegatives = false;
            quantityNumberEdit.ClearWhenZero = false;
            quantityNumberEdit.Bindings.Add("Value", this.ViewModel, "EstimateLine.Quantity");
            quantityNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
            pricingDetailsSection.Add(quantityNumberEdit);
            
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var unitCostNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
                unitCostNumberEdit.DecimalFormat = DecimalFormat.Price;
                unitCostNumberEdit.AllowNegatives = true;
                unitCostNumberEdit.ClearWhenZero = false;
                // Unlike the other fields, unit cost binds against the EstimateLine instance held
                // right now, using the path UnitCost, rather than through the view model path.
                unitCostNumberEdit.Bindings.Add("Value", this.ViewModel.EstimateLine, "UnitCost");

                // For BOM lines, unit cost is fixed as disabled whatever CanUpdate is. Other lines
                // follow the estimate's CanUpdate through binding.
                if (isBOMSection)
                {
                    unitCostNumberEdit.IsEnabled = false;
                }
                else
                {
                    unitCostNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
                }

                pricingDetailsSection.Add(unitCostNumberEdit);
            }

            var unitPriceNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
            unitPriceNumberEdit.DecimalFormat = DecimalFormat.Price;
            unitPriceNumberEdit.AllowNegatives = true;
            unitPriceNumberEdit.ClearWhenZero = false;
            unitPriceNumberEdit.Bindings.Add("Value", this.ViewModel, "EstimateLine.UnitPrice");

            // Unit price follows the same rule: always disabled for BOM lines, and bound to
            // CanUpdate otherwise.
            if (isBOMSection)
            {
                unitPriceNumberEdit.IsEnabled = false;
            }
            else
            {
                unitPriceNumberEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
            }
            
            pricingDetailsSection.Add(unitPriceNumberEdit);

            var discountPercentageEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
            // The discount percentage cannot be negative, but nothing here caps it at an upper
            // value.
            discountPercentageEdit.AllowNegatives = false;
            discountPercentageEdit.ClearWhenZero = false;
            discountPercentageEdit.Bindings.Add("Value", this.ViewModel, "EstimateLine.DiscountPercentage");
            discountPercentageEdit.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
            pricingDetailsSection.Add(discountPercentageEdit);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var grossProfitTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit);
                grossProfitTextView.IsEnabled = false;
                // Gross profit is a disabled, OneWay display formatted as currency, and it is only
                // present outside customer mode.
                grossProfitTextView.Bindings.Add("Text", this.ViewModel, "EstimateLine.GrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                pricingDetailsSection.Add(grossProfitTextView);
            }

            var totalTextView = new ListLabelledTextView(Context);
            // The total row's label comes from the view model's AmountLabelText instead of a fixed
            // string.
            totalTextView.Bindings.Add("LabelText", this.ViewModel, "AmountLabelText");
            totalTextView.IsEnabled = false;
            totalTextView.Bindings.Add("Text", this.ViewModel, "EstimateLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingDetailsSection.Add(totalTextView);

            if (isBOMSection)
            {
                // This section exists only for BOM lines. Its ItemsSource is bound OneWay to
                // EstimateLine.EstimateBOMLines, so the rows follow that property.
                var estimateBOMLinesSection = new TableViewListSection(this.Context, AppStrings.BOMComponents, true);
                estimateBOMLinesSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateBOMLineListItemView);
                estimateBOMLinesSection.ItemClick += (s, e) => {
                    // Tapped items are cast to EstimateBOMLineEntity, so the component list must
                    // hold that type, and are then handed to the view model for editing.
                    var estimateBOMLine = (EstimateBOMLineEntity)e.Item;
                    this.ViewModel.EditEstimateBOMLine(estimateBOMLine);
                };
                estimateBOMLinesSection.Bindings.Add("ItemsSource", this.ViewModel, "EstimateLine.EstimateBOMLines", BindingMode.OneWay);
                tableView.Sections.Add(estimateBOMLinesSection);
            }

            var moreOptionsSection = new TableViewSection(this.Context, AppStrings.MoreOptions);
            tableView.Sections.Add(moreOptionsSection);

            // Only non-BOM lines get a tax rate here; each BOM line's own detail screen carries
            // its own tax rate picker.
            if (!isBOMSection)
            {
                var taxRatePickList = new ListPickList(Context, AppStrings.TaxRate);
                taxRatePickList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
                taxRatePickList.DisplayPath = "Description";
                // A one-time value, not a binding: the picker is enabled only if CanUpdate is true
                // and HasNoTax is false when the table is built.
                taxRatePickList.IsEnabled = this.ViewModel.EstimateLine.Estimate.CanUpdate && !this.ViewModel.EstimateLine.Estimate.HasNoTax;
                taxRatePickList.Bindings.Add("SelectedItem", this.ViewModel, "EstimateLine.TaxRate");
                taxRatePickList.IsTextBoundToSelectedItem = false;
                taxRatePickList.Bindings.Add("Text", this.ViewModel, "EstimateLine.TaxRateDescription");
                moreOptionsSection.Add(taxRatePickList);
            }            

            var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);
            estimateLineGroup.DisplayPath = "DisplayName";
            // Groups are drawn from the line's own estimate. AllowUnselect together with the None
            // hint lets the line be left without a group.
            estimateLineGroup.ItemsSource = this.ViewModel.EstimateLine.Estimate.EstimateLineGroups;
            estimateLineGroup.Bindings.Add("SelectedItem", this.ViewModel, "EstimateLine.EstimateLineGroup");
            estimateLineGroup.Bindings.Add("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
            estimateLineGroup.Hint = AppStrings.None;
            estimateLineGroup.AllowUnselect = true;
            estimateLineGroup.IsAddButtonVisible = true;
            // The picker is popped from the workspace first, and then the view model starts adding
            // a new group.
            estimateLineGroup.AddButtonClick += (s, e) => {
                estimateLineGroup.PopFromWorkspace(false);
                this.ViewModel.AddNewEstimateLineGroup();
            };
            moreOptionsSection.Add(estimateLineGroup);

            // The delete button is added only if CanUpdate is true at build time; it is not
            // rebound if CanUpdate changes later.
            if (this.ViewModel.EstimateLine.Estimate.CanUpdate)
            {
                var buttonSection = new TableViewSection(this.Context);
                tableView.Sections.Add(buttonSection);

                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => this.ViewModel.Delete());
                buttonSection.Add(deleteButton);
            }
        }
    }
}
