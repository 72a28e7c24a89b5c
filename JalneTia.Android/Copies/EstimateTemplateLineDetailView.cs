/*
 * Builds the Android editor for one estimate template line: a toolbar with Done and Cancel, a main
 * section of fields bound to the line entity, then either a bill-of-material component list or a
 * tax-rate picker. The cost type is read once while the table is built, so it decides for the life
 * of the screen which controls exist and whether price fields can be edited. Customer mode leaves
 * out unit cost and gross profit. A line that already exists gets a delete button, placed after
 * everything else.
 */
using JalneTia.Framework.Controls.ExtensionMethods;
namespace JalneTia
{
    public class EstimateTemplateLineDetailView : ToolBarTableView<EstimateTemplateLineDetailViewModel>
    {
        public EstimateTemplateLineDetailView(MainActivity mainActivity, EstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // True for bill-of-material lines. It disables both price fields, shows the component
            // list instead of the tax picker, and moves the delete button into its own section.
            var estimateLineIsBom = ViewModel.EstimateTemplateLine.CostType == CostType.BillOfMaterial;

            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // Item code is shown but never editable.
            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode) { IsEnabled = false };
            itemCode.Bindings.Add(nameof(itemCode.Text), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.ItemCode));
            section.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Orientation = Android.Widget.Orientation.Vertical,
                IsEnabled = true,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large
            };

            description.Bindings.Add(nameof(description.Text), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Description));
            section.Add(description);

            // Offers the parent template's groups. AllowUnselect lets the line be left ungrouped,
            // which then shows the None hint.
            var estimateTemplateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
            {
                DisplayPath = nameof(EstimateTemplateLineGroupEntity.DisplayName),
                ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
                Hint = AppStrings.None,
                AllowUnselect = true,
                IsAddButtonVisible = true,
                IsEnabled = true
            };
            estimateTemplateLineGroup.Bindings.Add(nameof(estimateTemplateLineGroup.SelectedItem), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.EstimateTemplateLineGroup));
            // Takes the picker off the workspace before the view model starts adding a group, so
            // the picker's own selection screen is closed first.
            estimateTemplateLineGroup.AddButtonClick += (s, e) =>
            {
                estimateTemplateLineGroup.PopFromWorkspace(false);
                ViewModel.AddNewEstimateTemplateLineGroup();
            };

            section.Add(estimateTemplateLineGroup);

            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true,
            };

            quantity.Bindings.Add(nameof(quantity.Value), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Quantity));
            section.Add(quantity);

            // Customer mode omits unit cost; the same setting hides gross profit further down.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Unit cost and sell price allow negatives, unlike quantity and discount, and are
                // locked for bill-of-material lines.
                var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = !estimateLineIsBom
                };

                unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitCost));
                section.Add(unitCost);
            }

            var unitSellPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false,
                IsEnabled = !estimateLineIsBom,
            };

            unitSellPrice.Bindings.Add(nameof(unitSellPrice.Value), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitPrice));
            section.Add(unitSellPrice);

            // Discount cannot be negative, and a zero is shown rather than cleared.
            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true,
            };

            discountPercentage.Bindings.Add(nameof(discountPercentage.Value), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.DiscountPercentage));
            section.Add(discountPercentage);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit) { IsEnabled = false };
                grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section.Add(grossProfit);
            }

            // Both the label and the value are bound: the label text comes from the view model,
            // and the amount is shown one-way as currency.
            var amount = new ListLabelledTextView(Context) { IsEnabled = false };
            amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
            amount.Bindings.Add(nameof(amount.Text), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
            section.Add(amount);

            if (estimateLineIsBom)
            {
                // One-way binding lists the line's components; tapping a component opens it for
                // editing through the view model.
                var billOfMaterialSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);
                billOfMaterialSection.GetItemViewType += (s, e) => { e.ViewType = typeof(EstimateTemplateBOMLineListItemView); };
                billOfMaterialSection.ItemClick += (s, e) =>
                {
                    ViewModel.EditEstimateTemplateBOMLine((EstimateTemplateBOMLineEntity)e.Item);
                };
                billOfMaterialSection.Bindings.Add(nameof(billOfMaterialSection.ItemsSource), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.EstimateTemplateBOMLines), BindingMode.OneWay);
                tableView.Sections.Add(billOfMaterialSection);
            }
            else
            {
                // Disabled when the template has no tax. The displayed text is not taken from the
                // selected item but bound separately to the line's tax rate description.
                var taxRate = new ListPickList(Context, AppStrings.TaxRate)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                    DisplayPath = "Description",
                    IsEnabled = !ViewModel.EstimateTemplateLine.EstimateTemplate.HasNoTax,
                    IsTextBoundToSelectedItem = false
                };
                taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRate));
                taxRate.Bindings.Add(nameof(taxRate.Text), ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRateDescription));
                section.Add(taxRate);
            }

            // A line still in the Created state gets no delete button. Otherwise it goes at the
            // end of the main section, or, for bill-of-material lines, into a new section after
            // the component list, so it is always last.
            if (ViewModel.EstimateTemplateLine.EntityState != EntityState.Created)
            {
                var deleteSection = section;
                if (estimateLineIsBom)
                {
                    deleteSection = new TableViewSection(Context);
                    tableView.Sections.Add(deleteSection);
                }

                deleteSection.Add(new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete));
            }
        }
    }
}
