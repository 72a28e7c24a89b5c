/*
 * Builds the edit screen for one estimate line that is based on a bill of materials (BOM). A
 * toolbar holds Cancel, Done and Add Another, and each one only forwards its tap to the view
 * model. Below it are four sections: the BOM and description, pricing, the BOM components list and
 * more options. Editable rows bind two-way to ViewModel.EstimateLine, while gross profit and
 * amount come back one-way through a currency converter. Cost and gross profit rows are left out
 * in customer mode, and tapping the BOM row or a component row hands the action to the view model.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class BOMEstimateLineDetailView : ToolBarTableView<BOMEstimateLineDetailViewModel>
	{
		public BOMEstimateLineDetailView(MainActivity mainActivity, BOMEstimateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #region Initialization
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;

            // The title takes whatever width the left and right buttons leave and is centred in
            // it, so it stays balanced between one left button and two right buttons.
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

            var leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            }).SetAutomationIdForView("Cancel");
            toolBar.LeftView = leftButton;

            var rightDoneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            }).SetAutomationIdForView("Done");

            var rightAddMoreButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption,
                () =>
                {
                    ViewModel.AddAnother();
                }).SetAutomationIdForView("AddAnother");

            // Both buttons share the right side; the toolbar takes them as one array through
            // RightViews rather than a single RightView.
            toolBar.RightViews = new[] { rightDoneButton, rightAddMoreButton };
        }

        protected override void InitializeTableView(TableView tableView)
		{
			var section1 = new TableViewSection(Context);
			tableView.Sections.Add(section1);

			// This row cannot be typed into. A tap calls SelectBOM, and the chosen entity appears
			// through DisplayPath, which reads its Description property.
			var bomListTextView = new ListLabelledTextView(Context, AppStrings.BOM).SetAutomationIdForView("SelectKit");
			bomListTextView.Hint = AppStrings.Required;
			bomListTextView.RightItemAccessoryType = ListItemAccessoryType.Arrow;
			bomListTextView.ItemClick += (s, e) =>
			{
				ViewModel.SelectBOM();
			};
			bomListTextView.DisplayPath = "Description";
			// The binding is two-way, so a BOM that the view model sets on EstimateLine.BOM shows
			// up here, and a selection made through the row is written back to it.
			bomListTextView.LegacyBindings.Add("SelectedItem", ViewModel.EstimateLine, "BOM", bindingMode: LegacyBindingMode.TwoWay);
			section1.Add(bomListTextView);

			var descriptionListEditText =
				new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
			descriptionListEditText.Hint = AppStrings.Required;
			descriptionListEditText.Orientation = Orientation.Vertical;
			descriptionListEditText.IsMultiline = true;
			descriptionListEditText.EntrySize = MultilineEntrySize.Medium;
			descriptionListEditText.LegacyBindings.Add("Text", ViewModel.EstimateLine, "Description", bindingMode: LegacyBindingMode.TwoWay);
			section1.Add(descriptionListEditText);

			var pricingDetailsSection = new TableViewSection(Context, AppStrings.PricingDetails);
			tableView.Sections.Add(pricingDetailsSection);

			// Quantity rejects negatives. With ClearWhenZero false, a zero quantity stays visible
			// as 0 instead of leaving the box empty.
			var quantityListEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
			quantityListEdit.DecimalFormat = DecimalFormat.Quantity;
			quantityListEdit.AllowNegatives = false;
			quantityListEdit.ClearWhenZero = false;
			quantityListEdit.LegacyBindings.Add("Value", ViewModel.EstimateLine, "Quantity", bindingMode: LegacyBindingMode.TwoWay);
			pricingDetailsSection.Add(quantityListEdit);

			// These are declared before the branch because the unit cost row is only created when
			// customer mode is off.
			ListLabelledNumberEdit unitCostListEdit, unitSellPriceListEdit;
			ListLabelledPercentageEdit discountPercentageListEdit;
			ListLabelledTextView grossProfitListTextView, amountListTextView;

			// Customer mode hides the cost side of the line; here that is unit cost, and gross
			// profit below.
			if (AppContext.Current.UserSettings.IsCustomerMode == false)
			{
				unitCostListEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost).SetAutomationIdForView("UnitCost");
				unitCostListEdit.DecimalFormat = DecimalFormat.Price;
				unitCostListEdit.AllowNegatives = true;
				unitCostListEdit.ClearWhenZero = false;
				// Unit cost is shown but disabled, so the two-way binding only carries values from
				// the line to the screen while the row stays read-only.
				unitCostListEdit.IsEnabled = false;
				unitCostListEdit.LegacyBindings.Add("Value", ViewModel.EstimateLine, "UnitCost", bindingMode: LegacyBindingMode.TwoWay);
				pricingDetailsSection.Add(unitCostListEdit);
			}

			unitSellPriceListEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice).SetAutomationIdForView("UnitSellPrice");
			unitSellPriceListEdit.DecimalFormat = DecimalFormat.Price;
			unitSellPriceListEdit.AllowNegatives = true;
			unitSellPriceListEdit.ClearWhenZero = false;
			// Unit sell price is disabled in the same way, which leaves quantity and discount as
			// the only editable pricing fields.
			unitSellPriceListEdit.IsEnabled = false;
			unitSellPriceListEdit.LegacyBindings.Add("Value", ViewModel.EstimateLine, "UnitPrice", bindingMode: LegacyBindingMode.TwoWay);
			pricingDetailsSection.Add(unitSellPriceListEdit);

			discountPercentageListEdit =
				new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
			// Discount cannot go negative, while the cost and price rows above accept negative
			// values.
			discountPercentageListEdit.AllowNegatives = false;
			discountPercentageListEdit.ClearWhenZero = false;
			discountPercentageListEdit.LegacyBindings.Add("Value", ViewModel.EstimateLine, "DiscountPercentage",
				bindingMode: LegacyBindingMode.TwoWay);
			pricingDetailsSection.Add(discountPercentageListEdit);

			// The gross profit view is created in both modes but only added to the section outside
			// customer mode.
			grossProfitListTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit).SetAutomationIdForView("GrossProfit");
			if (AppContext.Current.UserSettings.IsCustomerMode == false)
			{
				grossProfitListTextView.IsEnabled = false;
				grossProfitListTextView.LegacyBindings.Add("Text", ViewModel.EstimateLine, "GrossProfit",
					bindingMode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
				pricingDetailsSection.Add(grossProfitListTextView);
			}

			// No label text is passed here; the label comes from the view model's AmountLabelText,
			// so the view model decides the caption.
			amountListTextView = new ListLabelledTextView(Context).SetAutomationIdForView("Amount");
			amountListTextView.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText", bindingMode: LegacyBindingMode.TwoWay);
			amountListTextView.IsEnabled = false;
			amountListTextView.LegacyBindings.Add("Text", ViewModel.EstimateLine, "Amount", bindingMode: LegacyBindingMode.OneWay,
				converter: new CurrencyToStringTypeConverter());
			pricingDetailsSection.Add(amountListTextView);

			var componentsListSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);
			tableView.Sections.Add(componentsListSection);
			componentsListSection.NoItemsHint = AppStrings.BOMLineNoItems;
			// Whether the empty-list hint shows is left to the view model rather than worked out
			// from the item count here.
			componentsListSection.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, "IsNoItemsHintVisible", bindingMode: LegacyBindingMode.OneWay);
			componentsListSection.GetItemViewType += (s, e) =>
			{
				// Every component row uses the same item view, whatever the item.
				e.ViewType = typeof(EstimateBOMLineListItemView);
			};
			componentsListSection.ItemClick += (s, e) =>
			{
				// The cast relies on the ItemsSource binding to EstimateBOMLines below; any other
				// item type would throw InvalidCastException here.
				var bomLine = (EstimateBOMLineEntity)e.Item;

				ViewModel.EditEstimateBOMLine(bomLine);
			};
			componentsListSection.LegacyBindings.Add("ItemsSource", ViewModel.EstimateLine, "EstimateBOMLines", bindingMode: LegacyBindingMode.OneWay);

			//More

			var optionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
			tableView.Sections.Add(optionsSection);

			var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup).SetAutomationIdForView("QuoteSection");
			estimateLineGroup.DisplayPath = "DisplayName";
			// The groups are assigned once from the estimate that owns this line, not bound, so
			// this list is only read when the screen is built.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.LegacyBindings.Add("SelectedItem", ViewModel.EstimateLine, "EstimateLineGroup",
				bindingMode: LegacyBindingMode.TwoWay);
			// The picker is enabled only while the line's CanUpdate is true.
			estimateLineGroup.LegacyBindings.Add("IsEnabled", ViewModel.EstimateLine, "CanUpdate", bindingMode: LegacyBindingMode.TwoWay);
			estimateLineGroup.Hint = AppStrings.None;

			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
				// The pick list is closed before the view model starts adding a group, so the new
				// group's screen is not stacked over the open picker.
				estimateLineGroup.PopFromWorkspace(false);
				ViewModel.AddNewEstimateLineGroup();
			};

			optionsSection.Add(estimateLineGroup);
		}

        #endregion
    }
}
