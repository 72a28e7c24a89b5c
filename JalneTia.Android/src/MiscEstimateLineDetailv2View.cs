/*
 * An edit form for a miscellaneous estimate line. It is laid out like the labour line form,
 * without the work type picker, and adds a coach mark that highlights the description label. The
 * description field is kept in _description and bound straight to the view model's line object,
 * with SetupCoachMarks as its update callback. OnShow enables coach mark updates, places the mark
 * and subscribes to table layout changes. OnHide undoes these in reverse order and cleans the
 * marks, so the two calls must alternate.
 */
using System;
using Android.Views;

namespace JalneTia
{
    public class MiscEstimateLineDetailv2View : ToolBarTableView<MiscEstimateLineDetailViewModel>
    {
        public MiscEstimateLineDetailv2View(MainActivity mainActivity, MiscEstimateLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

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
            // SetupDescriptionCoachMark reads _description.LabelTextView, so this field must be
            // assigned before any coach mark setup runs, or that call dereferences null.
            _description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large
            };
            // Unlike the other fields, the source here is the EstimateLine object read at build
            // time rather than a path through ViewModel. SetupCoachMarks is passed as the update
            // callback so the mark is placed again when the text updates.
            _description.Bindings.AddWithUpdateCallback("Text", ViewModel.EstimateLine, "Description", SetupCoachMarks);
            firstSection.Add(_description);

            var pricingSection = new TableViewSection(Context, AppStrings.PricingDetails);
            tableView.Sections.Add(pricingSection);

            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            quantity.Bindings.Add("Value", ViewModel, "EstimateLine.Quantity");
            pricingSection.Add(quantity);

            // Unit cost and gross profit are left out in customer mode, so pricing has four rows
            // there and six otherwise.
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
                var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit) { IsEnabled = false };
                grossProfit.Bindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", BindingMode.OneWay,
                    new CurrencyToStringTypeConverter());
                pricingSection.Add(grossProfit);
            }

            var amount = new ListLabelledTextView(Context);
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
            // With the inverted converter, the tax rate picker is enabled only while the
            // estimate's HasNoTax is false.
            taxRate.Bindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax", BindingMode.OneWay,
                new InvertedBooleanConverter());
            taxSection.Add(taxRate);

            // ViewModel.EstimateLine.Estimate must be non-null here, because its groups are read
            // once as the picker's items.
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
                // The picker is popped before the view model adds a group, keeping that order.
                estimateLineGroup.PopFromWorkspace(false);
                ViewModel.AddNewEstimateLineGroup();
            };
            taxSection.Add(estimateLineGroup);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();

            // Updates are enabled before the first placement. The layout handler is added
            // afterwards so later layout passes place the mark again.
            CoachMarkViewManager.UpdatesEnabled = true;
            SetupCoachMarks();

            // The handler is added on each show and removed on each hide, so it is attached once
            // only while shows and hides alternate.
            TableView.LayoutChange += OnTableViewLayoutSubviews;

            base.OnShow();
        }

        protected override void OnHide()
        {
            TableView.LayoutChange -= OnTableViewLayoutSubviews;
            // Updates are turned off before the marks are cleaned, after the layout handler is
            // already detached.
            CoachMarkViewManager.UpdatesEnabled = false;
            CoachMarkViewManager.CleanCoachMarks();

            base.OnHide();
        }

        /// <summary>
        /// Runs on each layout change of the table and places the coach mark again against the
        /// label's new position.
        /// </summary>
        private void OnTableViewLayoutSubviews(object sender, EventArgs e)
        {
            SetupCoachMarks();
        }

        /// <summary>
        /// The single entry point used by the text callback, OnShow and the layout handler. It
        /// currently sets up only the description mark.
        /// </summary>
        private void SetupCoachMarks()
        {
            SetupDescriptionCoachMark();
        }

        private void SetupDescriptionCoachMark()
        {
            // A new highlight mark comes from the view model on each call. It is tagged with the
            // misc-line description name and attached to the description label inside the table's
            // frame layout view.
            UserCoachMark userCoachMark = ViewModel.CreateHighLightCoachMark();
            userCoachMark.FieldName = UserCoachMarkNames.QuoteMiscLineDescription;
            CoachMarkViewManager.SetupCoachMarkForView(userCoachMark, TableView.FrameLayoutView, _description.LabelTextView);
        }

        /// <summary>
        /// Assigned in InitializeTableView and read by the coach mark setup to find the label view
        /// to highlight.
        /// </summary>
        private ListLabelledEditText _description;
    }
}
