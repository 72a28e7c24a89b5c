/*
 * An edit form for a labour estimate line. The toolbar's Cancel, Done and Add Another buttons call
 * the view model. InitializeTableView builds three sections once: description; pricing; and tax
 * rate, line group and work type pickers. Most fields bind by a path starting at ViewModel, such
 * as EstimateLine.Quantity, so edits go into the line held by the view model. Derived values such
 * as gross profit and amount come back one way as currency text. OnShow asks the view model to
 * send screen data before the base show runs.
 */
namespace JalneTia
{
    public class LabourEstimateLineDetailv2View : ToolBarTableView<LabourEstimateLineDetailViewModel>
    {
        public LabourEstimateLineDetailv2View(MainActivity mainActivity, LabourEstimateLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            // Cancel sits alone on the left. Done and Add Another are on the right, in that order.
            var leftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = leftView;
            var rightView = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            var rightView2 = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother());
            toolBar.RightViews = new ToolBarButton[] { rightView, rightView2 };
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var firstSection = new TableViewSection(Context);
            tableView.Sections.Add(firstSection);
            // The description is a large vertical multiline entry whose hint shows the required
            // text.
            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large
            };
            description.Bindings.Add("Text", ViewModel, "EstimateLine.Description");
            firstSection.Add(description);

            var pricingSection = new TableViewSection(Context, AppStrings.PricingDetails);
            tableView.Sections.Add(pricingSection);

            // Quantity rejects negatives, while unit cost and unit price accept them.
            // ClearWhenZero is off for every numeric field on this form.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            quantity.Bindings.Add("Value", ViewModel, "EstimateLine.Quantity");
            pricingSection.Add(quantity);

            // Unit cost here and gross profit below are added only outside customer mode. The
            // pricing section therefore has six rows normally and four in customer mode: quantity,
            // unit price, discount and amount.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false
                };
                unitCost.Bindings.Add("Value", ViewModel, "EstimateLine.UnitCost");
                pricingSection.Add(unitCost);
            }

            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitPrice.Bindings.Add("Value", ViewModel, "EstimateLine.UnitPrice");
            pricingSection.Add(unitPrice);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            discountPercentage.Bindings.Add("Value", ViewModel, "EstimateLine.DiscountPercentage");
            pricingSection.Add(discountPercentage);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Gross profit is a disabled display row, filled one way from the line as currency
                // text.
                var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                {
                    IsEnabled = false
                };
                grossProfit.Bindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", BindingMode.OneWay,
                    new CurrencyToStringTypeConverter());
                pricingSection.Add(grossProfit);
            }

            var amount = new ListLabelledTextView(Context);
            // The amount row has no fixed label. Its label text is bound to the view model's
            // AmountLabelText.
            amount.Bindings.Add("LabelText", ViewModel, "AmountLabelText");
            amount.IsEnabled = false;
            amount.Bindings.Add("Text", ViewModel, "EstimateLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingSection.Add(amount);

            var taxSection = new TableViewSection(Context, AppStrings.MoreOptions);
            tableView.Sections.Add(taxSection);

            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description"
            };
            taxRate.Bindings.Add("SelectedItem", ViewModel, "EstimateLine.TaxRate");
            // The inverted converter enables the tax rate picker only when the estimate's HasNoTax
            // is false. If HasNoTax is true, the picker is disabled.
            taxRate.Bindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax", BindingMode.OneWay,
                new InvertedBooleanConverter());
            taxSection.Add(taxRate);

            // ItemsSource is read once while the table is built, so ViewModel.EstimateLine and its
            // Estimate must already be non-null here, or construction throws.
            var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
            {
                DisplayPath = "DisplayName",
                ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups
            };
            estimateLineGroup.Bindings.Add("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
            estimateLineGroup.Bindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
            estimateLineGroup.Hint = AppStrings.None;
            estimateLineGroup.IsAddButtonVisible = true;
            estimateLineGroup.AddButtonClick += (s, e) =>
            {
                // The picker is popped from the workspace first, and only then does the view model
                // add a new group.
                estimateLineGroup.PopFromWorkspace(false);
                ViewModel.AddNewEstimateLineGroup();
            };
            taxSection.Add(estimateLineGroup);

            // Besides the list captured now, ItemsSourceFunc gives the picker a way to read the
            // active work types again from the domain context.
            var workType = new ListPickList(Context, AppStrings.WorkType)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveWorkTypes,
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
                DisplayPath = "Name"
            };
            workType.Bindings.Add("SelectedItem", ViewModel, "EstimateLine.WorkType");
            // The add button for work types is shown only to staff whose role can access settings.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                workType.AddButtonClick = async (sender, args) =>
                {
                    // The picker is refreshed only when AddNewWorkType reports true, so a
                    // cancelled or failed add leaves the list as it was.
                    if (await ViewModel.AddNewWorkType())
                        workType.Refresh();
                };
            }
            taxSection.Add(workType);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
