/*
 * Builds an Android screen for editing one BOM estimate line by filling in the toolbar and table
 * that the ToolBarTableView base passes to its overrides. The toolbar's Cancel and Done buttons,
 * the BOM row, the group picker's add button and the component rows all forward to
 * BOMEstimateLineDetailViewModel methods. Every cell is bound to a property path that starts at
 * the view model. The first section holds the line's summary and pricing cells, and the second
 * lists its BOM components. Cost and gross profit cells are left out in customer mode.
 */
using System;
namespace JalneTia
{
	public class BOMEstimateLineDetailView : ToolBarTableView<BOMEstimateLineDetailViewModel>
	{
		public BOMEstimateLineDetailView(MainActivity mainActivity, BOMEstimateLineDetailViewModel viewModel)
								: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;

			// Both buttons only call the view model, so what cancelling or finishing does lives
			// there, not in this view.
			var cancelButton = new ToolBarButton(Context, Construction.Controls.SystemButtonType.Cancel, () => ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, Construction.Controls.SystemButtonType.Done, () => ViewModel.Done());
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var summarySection = new TableViewSection(Context);
			tableView.Sections.Add(summarySection);

			// This row is not edited directly: tapping it asks the view model to start BOM
			// selection, and the row shows the chosen BOM's Description through DisplayPath.
			var summaryNumberCell = new ListLabelledTextView(Context, AppStrings.BOM)
			{
				Hint = AppStrings.Required,
				RightItemAccessoryType = ListItemAccessoryType.Arrow
			};

			summaryNumberCell.ItemClick += (s, e) =>
			{
				ViewModel.SelectBOM();
			};

			summaryNumberCell.DisplayPath = "Description";
			summaryNumberCell.Bindings.Add("SelectedItem", ViewModel, "EstimateLine.BOM");

			summarySection.Add(summaryNumberCell);

			var summaryDescriptionCell = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Required,
				Orientation = Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large
			};
			summaryDescriptionCell.Bindings.Add("Text", ViewModel, "EstimateLine.Description");

			summarySection.Add(summaryDescriptionCell);


			ListPickList estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);

			estimateLineGroup.DisplayPath = "DisplayName";
			// ItemsSource is read once here and is not bound, so EstimateLine and its Estimate
			// must already be set when the table is built, or this line throws
			// NullReferenceException.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
			// The group choice follows the estimate's CanUpdate, so the picker turns off when the
			// estimate can't be changed.
			estimateLineGroup.Bindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
			estimateLineGroup.Hint = AppStrings.None;

			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
	// close list picker first, then add new group.  This way the change group part doesn't include add group choice
	estimateLineGroup.PopFromWorkspace();

				ViewModel.AddNewEstimateLineGroup();
			};

			summarySection.Add(estimateLineGroup);


			// Quantity rejects negatives, while the unit cost and unit price cells below allow
			// them.
			var priceQuantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
			{
				DecimalFormat = DecimalFormat.Quantity,
				AllowNegatives = false,
				ClearWhenZero = false
			};
			priceQuantity.Bindings.Add("Value", ViewModel, "EstimateLine.Quantity");
			summarySection.Add(priceQuantity);

			// hide unit cost (and all dependent cells) if user settings permit it
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				// IsCustomerMode is checked only while the table is built, so changing the setting
				// later neither adds nor removes this cell; the cell is display-only because
				// IsEnabled is false.
				var costUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false,
					IsEnabled = false
				};
				costUnit.Bindings.Add("Value", ViewModel, "EstimateLine.UnitCost");

				summarySection.Add(costUnit);
			}

			// The unit sell price is shown to every user but can't be edited on this screen.
			var priceUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
			{
				DecimalFormat = DecimalFormat.Price,
				AllowNegatives = true,
				ClearWhenZero = false,
				IsEnabled = false
			};
			priceUnit.Bindings.Add("Value", ViewModel, "EstimateLine.UnitPrice");

			summarySection.Add(priceUnit);


			var priceDiscount = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			priceDiscount.Bindings.Add("Value", ViewModel, "EstimateLine.DiscountPercentage");

			summarySection.Add(priceDiscount);

			// hide grosspfofit (and all dependednt cells) if user settings permit it
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var priceGrossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				priceGrossProfit.IsEnabled = false;
				// With OneWay and the currency converter, the profit goes from the line to the
				// label as formatted text and never back.
				priceGrossProfit.Bindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", Converters.BindingMode.OneWay, new Converters.CurrencyToStringTypeConverter());
				summarySection.Add(priceGrossProfit);
			}

			var priceLineTotal = new ListLabelledTextView(Context);
			// The caption comes from the view model's AmountLabelText instead of a fixed string,
			// so it can change without touching the amount binding.
			priceLineTotal.Bindings.Add("LabelText", ViewModel, "AmountLabelText");
			priceLineTotal.IsEnabled = false;
			priceLineTotal.Bindings.Add("Text", ViewModel, "EstimateLine.Amount", Converters.BindingMode.OneWay, new Converters.CurrencyToStringTypeConverter());
			summarySection.Add(priceLineTotal);

			// BOM Line Grid
			var bomComponentsSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);
			bomComponentsSection.GetItemViewType += (s, e) =>
			{
				// Every component row uses EstimateBOMLineListItemView, whatever the item.
				e.ViewType = typeof(EstimateBOMLineListItemView);
			};

			bomComponentsSection.ItemClick += (s, e) =>
			{
				// The cast requires every item in EstimateBOMLines to be an EstimateBOMLineEntity;
				// an item of any other type throws InvalidCastException.
				EstimateBOMLineEntity entity = (EstimateBOMLineEntity)e.Item;
				ViewModel.EditEstimateBOMLine(entity);
			};

			// The list only follows the line's EstimateBOMLines, and rows are changed through
			// EditEstimateBOMLine rather than through the list.
			bomComponentsSection.Bindings.Add("ItemsSource", ViewModel, "EstimateLine.EstimateBOMLines", Converters.BindingMode.OneWay);
			tableView.Sections.Add(bomComponentsSection);
		}

		protected override void OnShow()
		{
			// The view model's SendScreenData runs before the base show logic.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
