/*
 * Builds the edit screen for one estimate template line through the toolbar and table overrides:
 * Done and Cancel in the toolbar, then one item section whose rows are bound with LegacyBindings
 * to the line or its view model. Three values read while the table is built decide its layout: the
 * line's CostType chooses between a parts list and a tax rate picker, customer mode decides
 * whether cost and gross profit rows exist, and the line's EntityState decides whether a delete
 * button appears. Row order on screen follows the order of the Add calls.
 */
using Android.Content;
using Android.Widget;
using Microsoft.Extensions.DependencyInjection;
using NativeMedia;
using System;
using System.ComponentModel;
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia
{
    /// <summary>
    /// Edit screen for one estimate template line; layout depends on whether the line is costed
    /// from bill-of-materials parts.
    /// </summary>
    public class EstimateTemplateLineDetailView : ToolBarTableView<EstimateTemplateLineDetailViewModel>
    {
        #region Constructors

        /// <summary>
        /// Does nothing beyond the base constructor; all rows come from the InitializeToolBar and
        /// InitializeTableView overrides.
        /// </summary>
        public EstimateTemplateLineDetailView(MainActivity mainActivity, EstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion Constructors

        #region Methods


        /// <summary>
        /// The title is fixed text rather than bound to the line, and both buttons hand their
        /// action straight to the view model.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // For BOM-costed lines, cost and price are disabled and parts are listed instead of a
            // tax rate picker.
            var costingMethodBOM = ViewModel.EstimateTemplateLine.CostType == EstimateLineCostType.BOM;

            // The section is added to the table before it is filled, so each row added later still
            // lands in it in order.
            var itemDetailsSection = new TableViewSection(Context);
            tableView.Sections.Add(itemDetailsSection);

            // Read-only, so the item code shows which item the line is for but cannot be changed
            // here.
            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode)
            {
                IsEnabled = false
            };
            itemCode.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "ItemCode");
            itemDetailsSection.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Orientation = Orientation.Vertical,
                IsEnabled = true,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Medium,
            };
            description.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "Description");
            itemDetailsSection.Add(description);

            // Offers only the groups of this line's own template; AllowUnselect lets the user
            // clear the choice, and the None hint then shows the line as ungrouped.
            var estimateTemplateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
            {
                DisplayPath = "DisplayName",
                ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
                Hint = AppStrings.None,
                AllowUnselect = true,
                IsAddButtonVisible = true,
                IsEnabled = true
            };
            estimateTemplateLineGroup.LegacyBindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, "EstimateTemplateLineGroup");
            estimateTemplateLineGroup.AddButtonClick += (s, e) =>
            {
                // Removes the pick list from the workspace before opening the new-group editor.
                estimateTemplateLineGroup.PopFromWorkspace(false);
                ViewModel.AddNewEstimateTemplateLineGroup();
            };
            itemDetailsSection.Add(estimateTemplateLineGroup);

            // Quantity rejects negatives while unit cost and price below accept them;
            // ClearWhenZero is false so a zero stays visible instead of blanking the field.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            quantity.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "Quantity");
            itemDetailsSection.Add(quantity);

            // Cost and gross profit are hidden in customer mode; price, discount and amount still
            // show.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = !costingMethodBOM,
                };
                unitCost.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "UnitCost");
                itemDetailsSection.Add(unitCost);
            }

            // Like unit cost, this price is locked for BOM lines because costingMethodBOM turns
            // IsEnabled off.
            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false,
                IsEnabled = !costingMethodBOM
            };
            unitPrice.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "UnitPrice");
            itemDetailsSection.Add(unitPrice);

            // Discount cannot go negative, and stays editable even for BOM lines.
            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            discountPercentage.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "DiscountPercentage");
            itemDetailsSection.Add(discountPercentage);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Read-only text produced through the currency converter rather than a number
                // field.
                var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                {
                    IsEnabled = false
                };
                grossProfit.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                itemDetailsSection.Add(grossProfit);
            }

            var amount = new ListLabelledTextView(Context)
            {
                IsEnabled = false
            };
            // OneTime: the amount label is read once when the view is built and never refreshed.
            amount.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText", LegacyBindingMode.OneTime);
            // Bound one way, so the amount follows the line's Amount but cannot be typed over.
            amount.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            itemDetailsSection.Add(amount);

            if (costingMethodBOM)
            {
                // No add button, so parts can be opened and edited here but not added; a click
                // passes the tapped part to EditEstimateTemplateBOMLine.
                var estimateTemplateBOMLines = new TableViewListSection(Context, AppStrings.BOMComponents, true)
                {
                    ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplateBOMLines,
                    IsAddButtonVisible = false
                };
                estimateTemplateBOMLines.GetItemViewType += (s, e) =>
                {
                    e.ViewType = typeof(EstimateTemplateBOMLineListItemView);
                };
                estimateTemplateBOMLines.ItemClick += (s, e) =>
                {
                    ViewModel.EditEstimateTemplateBOMLine((EstimateTemplateBOMLineEntity)e.Item);
                };

                tableView.Sections.Add(estimateTemplateBOMLines);
            }
            else
            {
                // Lists only active tax rates and is disabled when the parent template has
                // HasNoTax set.
                var taxRatesPickList = new ListPickList(Context, AppStrings.TaxRate)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                    DisplayPath = "Description",
                    IsEnabled = !ViewModel.EstimateTemplateLine.EstimateTemplate.HasNoTax,
                    IsTextBoundToSelectedItem = false //NOTE: needed to keep data binding in sync.
                };

                // Because the text is not tied to the selection, SelectedItem and the shown Text
                // are bound separately, to TaxRate and TaxRateDescription.
                taxRatesPickList.LegacyBindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, "TaxRate");
                taxRatesPickList.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "TaxRateDescription");

                itemDetailsSection.Add(taxRatesPickList);
            }

            // A line that has never been saved gets no delete button.
            if (ViewModel.EstimateTemplateLine.EntityState != EntityState.Added)
            {
                // The delete button sits in the item section normally, but for BOM lines it gets
                // its own section after the parts list so it stays last.
                var disposalButtonSection = itemDetailsSection;
                if (costingMethodBOM)
                {
                    disposalButtonSection = new TableViewSection(Context);
                    tableView.Sections.Add(disposalButtonSection);
                }

                // The button calls ViewModel.Delete directly, without the async lambda used by the
                // template screen.
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete);

                disposalButtonSection.Add(deleteButton);
            }
        }

        #endregion Methods
    }
}
