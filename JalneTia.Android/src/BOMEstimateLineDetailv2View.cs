/*
 * Builds an Android screen for editing one BOM estimate line, split into summary, pricing, BOM
 * components and more-options sections. The toolbar buttons, the BOM row, the component rows and
 * the group picker's add button all forward to BOMEstimateLineDetailViewModel methods. Most cells
 * bind straight to the EstimateLine object held by the view model when the table is built. The
 * amount caption and the empty-list hint bind to the view model itself. Cost and gross profit
 * cells are shown only when customer mode is off.
 */
using System;
using Android.Views;

namespace JalneTia
{
	public class BOMEstimateLineDetailv2View : ToolBarTableView<BOMEstimateLineDetailViewModel>
	{
		public BOMEstimateLineDetailv2View(MainActivity mainActivity, BOMEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{

		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			// because custom view
			toolBar.Title = AppStrings.EstimateLine;

			// The title view is allowed to take the space left between the left and right buttons,
			// and its text is centred in that space.
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
			var addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother());
			// Done and Add Another sit together on the right; Add Another calls the view model's
			// AddAnother, which is separate from Done.
			toolBar.RightViews = new ToolBarButton[] { doneButton, addAnotherButton };
		}

		protected override void InitializeTableView(TableView tableView)
		{
			// Summary
			var summarySection = new TableViewSection(Context);
			tableView.Sections.Add(summarySection);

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
			// ViewModel.EstimateLine is read once here, so this binding and the later line
			// bindings use the line object present when the table is built.
			summaryNumberCell.Bindings.Add("SelectedItem", ViewModel.EstimateLine, "BOM");

			summarySection.Add(summaryNumberCell);

			var summaryDescriptionCell = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Required,
				Orientation = Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large
			};
			summaryDescriptionCell.Bindings.Add("Text", ViewModel.EstimateLine, "Description");

			summarySection.Add(summaryDescriptionCell);


			// Pricing Details
			var pricingSection = new TableViewSection(Context, AppStrings.PricingDetails);
			tableView.Sections.Add(pricingSection);


			var priceQuantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
			{
				DecimalFormat = DecimalFormat.Quantity,
				AllowNegatives = false,
				ClearWhenZero = false
			};
			// Quantity rejects negatives, while the unit cost and unit price cells allow them.
			priceQuantity.Bindings.Add("Value", ViewModel.EstimateLine, "Quantity");
			pricingSection.Add(priceQuantity);

			// hide unit cost (and all dependent cells) if user settings permit it
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				// IsCustomerMode is checked only during table construction, so toggling it later
				// doesn't add or remove this read-only cost cell.
				var costUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false,
					IsEnabled = false
				};
				costUnit.Bindings.Add("Value", ViewModel.EstimateLine, "UnitCost");

				pricingSection.Add(costUnit);
			}

			var priceUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
			{
				DecimalFormat = DecimalFormat.Price,
				AllowNegatives = true,
				ClearWhenZero = false,
				IsEnabled = false
			};
			// The unit sell price is shown in every mode but can't be edited here.
			priceUnit.Bindings.Add("Value", ViewModel.EstimateLine, "UnitPrice");

			pricingSection.Add(priceUnit);


			var priceDiscount = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			priceDiscount.Bindings.Add("Value", ViewModel.EstimateLine, "DiscountPercentage");

			pricingSection.Add(priceDiscount);

			// hide grosspfofit (and all dependednt cells) if user settings permit it
			var priceGrossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
			// The gross profit cell is created in every mode, but it is only configured and added
			// to the section when customer mode is off.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				priceGrossProfit.IsEnabled = false;
				priceGrossProfit.Bindings.Add("Text", ViewModel.EstimateLine, "GrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
				pricingSection.Add(priceGrossProfit);
			}
			var priceLineTotal = new ListLabelledTextView(Context);
			// The caption binds to the view model while the amount binds to the line, so the
			// caption can change independently of the value.
			priceLineTotal.Bindings.Add("LabelText", ViewModel, "AmountLabelText");
			priceLineTotal.IsEnabled = false;
			priceLineTotal.Bindings.Add("Text", ViewModel.EstimateLine, "Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
			pricingSection.Add(priceLineTotal);

			// BOM Line Grid
			var bomComponentsSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);
			tableView.Sections.Add(bomComponentsSection);
			// The empty-list hint text is fixed, and whether it shows follows the view model's
			// IsNoItemsHintVisible rather than the item count.
			bomComponentsSection.NoItemsHint = AppStrings.BOMLineNoItems;
			bomComponentsSection.Bindings.Add("IsNoItemsHintVisible", ViewModel, "IsNoItemsHintVisible", BindingMode.OneWay);
			bomComponentsSection.GetItemViewType += (s, e) =>
			{
				e.ViewType = typeof(EstimateBOMLineListItemView);
			};

			bomComponentsSection.ItemClick += (s, e) =>
			{
				// The cast requires every item in EstimateBOMLines to be an EstimateBOMLineEntity;
				// any other type throws InvalidCastException.
				EstimateBOMLineEntity entity = (EstimateBOMLineEntity)e.Item;
				ViewModel.EditEstimateBOMLine(entity);
			};

			// OneWay: the list only mirrors the line's EstimateBOMLines, and edits go through
			// EditEstimateBOMLine.
			bomComponentsSection.Bindings.Add("ItemsSource", ViewModel.EstimateLine, "EstimateBOMLines", BindingMode.OneWay);

			var groupingSection = new TableViewSection(Context, AppStrings.MoreOptions);
			tableView.Sections.Add(groupingSection);

			ListPickList estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);

			estimateLineGroup.DisplayPath = "DisplayName";
			// The group list is assigned once and is not bound, so EstimateLine.Estimate must be
			// non-null at build time, or this throws NullReferenceException.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add("SelectedItem", ViewModel.EstimateLine, "EstimateLineGroup");
			// Enabling here follows the line object's own CanUpdate property.
			estimateLineGroup.Bindings.Add("IsEnabled", ViewModel.EstimateLine, "CanUpdate");
			estimateLineGroup.Hint = AppStrings.None;

			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
				// close list picker first, then add new group.  This way the change group part doesn't include add group choice
				estimateLineGroup.PopFromWorkspace(false);

				ViewModel.AddNewEstimateLineGroup();
			};

			groupingSection.Add(estimateLineGroup);
		}

		protected override void OnShow()
		{
			// The view model's SendScreenData runs before the base show logic.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
