/*
 * Edit screen for an estimate line tied to a product, laid out as one table section. Tapping the
 * first row asks the view model to select a product, and that row shows the chosen product's code.
 * The description, line group, quantity, cost, price, discount, gross profit, amount and tax rate
 * rows below it are bound under ViewModel.EstimateLine. Unit cost and gross profit are left out in
 * customer mode. Cancel and Done forward to the view model, and OnShow sends screen data before
 * the base runs.
 */
using System;
using JalneTia;

namespace JalneTia
{
	public class ProductEstimateLineDetailView : ToolBarTableView<ProductEstimateLineDetailViewModel>
	{
		public ProductEstimateLineDetailView(MainActivity mainActivity, ProductEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
			{
				ViewModel.Done();
			});
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
			tableView.Sections.Add(section);

			var product = new ListLabelledTextView(Context, AppStrings.Product);
			product.Hint = AppStrings.Required;
			// The arrow accessory marks the row as a link. ItemClick hands product selection to
			// the view model, and SelectedItem shows the result through the ProductCode display
			// path.
			product.RightItemAccessoryType = ListItemAccessoryType.Arrow;
			product.ItemClick += (s, e) => { ViewModel.SelectProduct(); };
			product.DisplayPath = nameof(GridualElfKey.ProductKey.ProductCode);
			product.Bindings.Add(nameof(product.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Product));
			section.Add(product);

			var description = new ListLabelledEditText(Context, AppStrings.Description);
			description.Hint = AppStrings.Required;
			description.Orientation = Android.Widget.Orientation.Vertical;
			description.IsMultiline = true;
			description.EntrySize = MultilineEntrySize.Large;
			// Bound through a path that starts at ViewModel, with the default binding mode.
			description.Bindings.Add(nameof(description.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Description));
			section.Add(description);

			var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);
			estimateLineGroup.DisplayPath = nameof(GridualElfKey.EstimateLineGroupKey.DisplayName);
			// The line groups come from the line's estimate as it is when the table is built, and
			// the picker is enabled only while that estimate reports CanUpdate.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.EstimateLineGroup));
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.CanUpdate));
			estimateLineGroup.Hint = AppStrings.None;
			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
				// The picker is popped before the view model adds a new group.
				estimateLineGroup.PopFromWorkspace();
				ViewModel.AddNewEstimateLineGroup();
			};
			section.Add(estimateLineGroup);

			var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
			quantity.DecimalFormat = DecimalFormat.Quantity;
			// Quantity refuses negatives, and a zero stays visible because ClearWhenZero is false.
			quantity.AllowNegatives = false;
			quantity.ClearWhenZero = false;
			quantity.Bindings.Add(nameof(quantity.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Quantity));
			section.Add(quantity);

			// Customer mode is read once here, and the unit cost row is left out when it is on;
			// the gross profit row below uses the same test.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
				unitCost.DecimalFormat = DecimalFormat.Price;
				unitCost.AllowNegatives = true;
				unitCost.ClearWhenZero = false;
				unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitCost));
				section.Add(unitCost);
			}

			var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
			unitPrice.DecimalFormat = DecimalFormat.Price;
			// Cost and unit price accept negatives, while quantity and discount do not.
			unitPrice.AllowNegatives = true;
			unitPrice.ClearWhenZero = false;
			unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitPrice));
			section.Add(unitPrice);

			var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
			discountPercentage.AllowNegatives = false;
			discountPercentage.ClearWhenZero = false;
			discountPercentage.Bindings.Add(nameof(discountPercentage.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.DiscountPercentage));
			section.Add(discountPercentage);

			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				// Gross profit and amount are disabled display rows, bound one way through the
				// currency converter.
				grossProfit.IsEnabled = false;
				grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				section.Add(grossProfit);
			}

			var amount = new ListLabelledTextView(Context);
			// The amount label comes from ViewModel.AmountLabelText rather than a fixed string.
			amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
			amount.IsEnabled = false;
			amount.Bindings.Add(nameof(amount.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			section.Add(amount);

			var taxRate = new ListPickList(Context, AppStrings.TaxRate);
			taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
			taxRate.DisplayPath = nameof(GSTypes.LocalTaxTypeKey.Description);
			taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.TaxRate));
			// Tax rates come from MellatraDomainContext.Default.ActiveTaxRates, and the inverted
			// converter enables the picker only when the estimate's HasNoTax is false.
			taxRate.Bindings.Add(nameof(taxRate.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.HasNoTax), BindingMode.OneWay, new InvertedBooleanConverter());
			section.Add(taxRate);
		}

		public TableView tableView { get; set; }

		protected override void OnShow()
		{
			// Screen data is sent before the base show logic runs.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
