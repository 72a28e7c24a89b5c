/*
 * Builds an Android detail screen for one component line of a BOM estimate line, with description,
 * pricing and tax rate cells. Editable cells bind both their value and IsEnabled through property
 * paths rooted at EstimateBOMLineDetailv2ViewModel, so they lock together when the estimate's
 * CanUpdate is false. The Back button pops the view without calling the view model. Cost and gross
 * profit cells are shown only outside customer mode.
 */
using System;
using Android.Views;

namespace JalneTia
{
	public class EstimateBOMLineDetailv2View : ToolBarTableView<EstimateBOMLineDetailv2ViewModel>
	{
		public EstimateBOMLineDetailv2View(MainActivity mainActivity, EstimateBOMLineDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
		{

		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			// because custom view
			toolBar.Title = AppStrings.EstimateBOMLine;

			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

			// Back only pops this view from the workspace; it calls no view model method, so
			// changes to the line are made only through the bindings.
			var leftButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
			{
				PopFromWorkspace(true);
			});

			toolBar.LeftView = leftButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var summarySection = new TableViewSection(Context);
			tableView.Sections.Add(summarySection);

			var summaryDescriptionCell = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Orientation = Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large
			};
			summaryDescriptionCell.Bindings.Add("Text", ViewModel, "EstimateBOMLine.Description");
			// Each editable cell binds IsEnabled to the parent estimate's CanUpdate, so the cell
			// is read-only while the estimate can't be updated.
			summaryDescriptionCell.Bindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate");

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
			priceQuantity.Bindings.Add("Value", ViewModel, "EstimateBOMLine.Quantity");
			priceQuantity.Bindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate");


			pricingSection.Add(priceQuantity);

			// hide unit cost (and all dependent cells) if user settings permit it
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				// Unlike the quantity cell, unit cost accepts negatives and is editable here.
				// IsCustomerMode is read only while the table is built.
				var costUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false
				};
				costUnit.Bindings.Add("Value", ViewModel, "EstimateBOMLine.UnitCost");
				costUnit.Bindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate");

				pricingSection.Add(costUnit);
			}

			var priceUnit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
			{
				DecimalFormat = DecimalFormat.Price,
				AllowNegatives = true,
				ClearWhenZero = false
			};
			priceUnit.Bindings.Add("Value", ViewModel, "EstimateBOMLine.UnitPrice");
			priceUnit.Bindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate");

			pricingSection.Add(priceUnit);

			// hide grosspfofit (and all dependednt cells) if user settings permit it
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var priceGrossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				priceGrossProfit.IsEnabled = false;
				// OneWay with the currency converter: the computed profit is shown as formatted
				// text and is never written back.
				priceGrossProfit.Bindings.Add("Text", ViewModel, "EstimateBOMLine.GrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
				pricingSection.Add(priceGrossProfit);
			}

			var priceLineTotal = new ListLabelledTextView(Context);
			// The caption comes from the view model's AmountLabelText, while the value comes from
			// the line's Amount.
			priceLineTotal.Bindings.Add("LabelText", ViewModel, "AmountLabelText");
			priceLineTotal.IsEnabled = false;
			priceLineTotal.Bindings.Add("Text", ViewModel, "EstimateBOMLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
			pricingSection.Add(priceLineTotal);

			var groupingSection = new TableViewSection(Context, AppStrings.MoreOptions);
			tableView.Sections.Add(groupingSection);

			var taxRate = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
				DisplayPath = "Description",
				IsEnabled = ViewModel.EstimateBOMLine.Estimate.CanUpdate && !ViewModel.EstimateBOMLine.Estimate.HasNoTax
			};
			taxRate.Bindings.Add("SelectedItem", ViewModel, "EstimateBOMLine.TaxRate");
			// With the text unlinked from the selected item, the picker shows the line's
			// TaxRateDescription rather than the chosen rate's Description.
			taxRate.IsTextBoundToSelectedItem = false;
			taxRate.Bindings.Add("Text", ViewModel, "EstimateBOMLine.TaxRateDescription");

			groupingSection.Add(taxRate);
		}

		protected override void OnShow()
		{
			// The view model's SendScreenData runs before the base show logic.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
