/*
 * Builds the edit screen for a labour line on an estimate template. The toolbar offers Cancel or
 * Remove on the left and Done on the right. One section holds pickers and number fields bound to
 * ViewModel.EstimateTemplateLine, so edits go to that entity. Gross profit and amount are
 * read-only rows bound one-way, so they redisplay when the entity reports new values. Customer
 * mode hides unit cost and gross profit. The tax rate picker follows the parent template's
 * HasNoTax flag.
 */
using Android.Widget;

namespace JalneTia
{
    public class LabourEstimateTemplateLineDetailView : ToolBarTableView<LabourEstimateTemplateLineDetailViewModel>
    {
        public LabourEstimateTemplateLineDetailView(MainActivity mainActivity, LabourEstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;

            // A new line shows a Cancel button. An existing line shows a grey Remove button
            // instead. Both are wired to ViewModel.Cancel.
            toolBar.LeftView = ViewModel.IsNew
                ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel)
                : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.Cancel);

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // Work types are given through ItemsSourceFunc, a delegate, rather than the fixed
            // ItemsSource used for tax rates. The picker reads ViewModel-independent data from
            // MellatraDomainContext.Default.ActiveWorkTypes.
            var workType = new ListPickList(Context, AppStrings.WorkType)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
                DisplayPath = nameof(EstimateWorkTypeEntity.Name)
            };
            workType.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.WorkType));

            // Only a staff member whose role can access settings gets the add button on the work
            // type picker. Everyone else can only choose from the existing types.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                // The picker calls Refresh only when AddNewWorkType returns true. A declined or
                // failed add leaves the list as it was.
                workType.AddButtonClick = async (sender, args) =>
                {
                    var success = await ViewModel.AddNewWorkType();

                    if (success)
                    {
                        workType.Refresh();
                    }
                };
            }

            section.Add(workType);

            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Medium
            };
            description.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Description));
            section.Add(description);

            // The groups offered come from the line's own template,
            // ViewModel.EstimateTemplateLine.EstimateTemplate. Unlike the work type picker, the
            // add button here is always visible.
            var estimateTemplateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
            {
                DisplayPath = nameof(EstimateTemplateLineGroupEntity.DisplayName),
                ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
                Hint = AppStrings.None,
                IsAddButtonVisible = true,
                IsEnabled = true,
            };

            estimateTemplateLineGroup.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.EstimateTemplateLineGroup));
            // The picker's workspace is popped first, with argument false. After that,
            // ViewModel.AddNewEstimateTemplateLineGroup starts creating the new group.
            estimateTemplateLineGroup.AddButtonClick += (s, e) =>
            {
                estimateTemplateLineGroup.PopFromWorkspace(false);

                ViewModel.AddNewEstimateTemplateLineGroup();
            };

            section.Add(estimateTemplateLineGroup);

            // Quantity rejects negative values, while unit cost and unit sell price below accept
            // them.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
            };
            quantity.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Quantity));
            section.Add(quantity);

            // In customer mode the unit cost row is left out entirely, not just disabled.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false
                };
                unitCost.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitCost));
                section.Add(unitCost);
            }

            var unitSellPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitSellPrice.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitPrice));
            section.Add(unitSellPrice);

            // The discount percentage cannot be negative.
            var unitDiscountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            unitDiscountPercentage.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.DiscountPercentage));
            section.Add(unitDiscountPercentage);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Gross profit is disabled and bound one-way as currency. It is display-only, and
                // it is also hidden in customer mode.
                var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                {
                    IsEnabled = false
                };
                grossProfit.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.GrossProfit), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                section.Add(grossProfit);
            }

            var amount = new ListLabelledTextView(Context)
            {
                IsEnabled = false
            };

            // The amount row's label comes from ViewModel.AmountLabelText, not a fixed string, so
            // the label can change while the screen is open.
            amount.Bindings.Add("LabelText", ViewModel, nameof(LabourEstimateTemplateLineDetailViewModel.AmountLabelText));
            amount.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
            section.Add(amount);

            // Active tax rates are read once here as a fixed ItemsSource.
            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = nameof(TaxRateEntity.Description),
            };
            taxRate.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRate));
            // InvertedBooleanConverter flips HasNoTax. When the template has no tax, the picker is
            // disabled, and otherwise it is enabled. The binding is to the template, so a change
            // to HasNoTax updates this row while it is shown.
            taxRate.Bindings.Add("IsEnabled", ViewModel.EstimateTemplateLine.EstimateTemplate, nameof(EstimateTemplateEntity.HasNoTax), BindingMode.OneWay, converter: new InvertedBooleanConverter());
            section.Add(taxRate);
        }

        protected override void OnShow()
        {
            // Screen data is sent with a null argument before the base OnShow runs.
            ViewModel.SendScreenData(null);

            base.OnShow();
        }
    }
}
