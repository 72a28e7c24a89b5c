/*
 * Builds the edit screen for one BOM component row of an estimate template line, binding every
 * field to ViewModel.EstimateTemplateBOMLine. Unlike the parent line screen, quantity, unit cost
 * and sell price are editable here. The only toolbar button is Back, which pops the view, so edits
 * reach the entity through the two-way bindings and there is no separate save step. Unit cost and
 * gross profit are hidden in customer mode, and the tax rate picker is disabled when the parent
 * template has no tax.
 */
using System;
using System.Linq.Expressions;
using Android.Content;

namespace JalneTia
{
	/// <summary>
	/// EstimateTemplateBOMLineDetailView provides a UI to edit an estimate template BOM line.
	/// </summary>
	public class EstimateTemplateBOMLineDetailView : ToolBarTableView<EstimateTemplateBOMLineDetailViewModel>
	{		
		/// <summary>
		/// Initializes a new instance of the <see cref="EstimateTemplateBOMLineDetailView"/> class.
		/// </summary>
		/// <param name="mainActivity">The activity that will host this form.</param>
		/// <param name="viewModel">The EstimateTemplateBOMLineDetailViewModel that will be managed by this form.</param>
		public EstimateTemplateBOMLineDetailView(MainActivity mainActivity, EstimateTemplateBOMLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{			
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateBOMLine;
			// Back pops this view with true; there is no Done or Cancel button, so values bound
			// during editing stay on the entity.
			toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
		}

		protected override void InitializeTableView(TableView tableView)
		{
				var tableViewSection = new TableViewSection(Context);
				tableView.Sections.Add(tableViewSection);

				var descriptionListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Description)
				{
					Orientation = global::Android.Widget.Orientation.Vertical,
					IsEnabled = true,
					IsMultiline = true,
					EntrySize = MultilineEntrySize.Large
				};

				descriptionListLabelledEditText.LegacyBindings.Add("Text", ViewModel.EstimateTemplateBOMLine, "Description",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(descriptionListLabelledEditText);


				// Quantity may not go negative, and a value of 0 stays shown because ClearWhenZero
				// is false.
				var quantityListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
				{
					DecimalFormat = DecimalFormat.Quantity,
					AllowNegatives = false, 
					ClearWhenZero = false,
					IsEnabled = true
				};

				quantityListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateBOMLine, "Quantity", LegacyBindingMode.TwoWay);				
				tableViewSection.Add(quantityListLabelledNumberEdit);

				// Unit cost is only added when the user is not in customer mode. Here it is
				// enabled and writes back to UnitCost.
				if (!AppContext.Current.UserSettings.IsCustomerMode)
				{
					var unitCostListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
					{
						DecimalFormat = DecimalFormat.Price,
						AllowNegatives = true,
						ClearWhenZero = false,
						IsEnabled = true
					};

					unitCostListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateBOMLine, "UnitCost",
						LegacyBindingMode.TwoWay);
					tableViewSection.Add(unitCostListLabelledNumberEdit);
				}

				// The sell price is always shown and editable. Negative prices are accepted.
				var unitSellPriceListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false,
					IsEnabled = true
				};

				unitSellPriceListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateBOMLine, "UnitPrice",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(unitSellPriceListLabelledNumberEdit);

				// Gross profit is only shown outside customer mode. It is read-only and formatted
				// as currency through the one-way converter binding.
				if (AppContext.Current.UserSettings.IsCustomerMode == false)
				{
					var grossProfitListLabelledTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit)
					{
						IsEnabled = false
					};

					grossProfitListLabelledTextView.LegacyBindings.Add("Text", ViewModel.EstimateTemplateBOMLine, "GrossProfit",
						LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					tableViewSection.Add(grossProfitListLabelledTextView);
				}

				// The caption of this row comes from the view model's AmountLabelText, and its
				// value is the entity's Amount formatted as currency.
				var totalLabelledTextView =
					new ListLabelledTextView(Context)
					{
						IsEnabled = false
					};

				totalLabelledTextView.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText",
					LegacyBindingMode.TwoWay);
				totalLabelledTextView.LegacyBindings.Add("Text", ViewModel.EstimateTemplateBOMLine, "Amount",
					LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				tableViewSection.Add(totalLabelledTextView);

				// The choices are MellatraDomainContext.Default.ActiveTaxRates, shown by
				// Description. The picker is enabled only when the row's parent template does not
				// have HasNoTax set; the row then only displays the value.
				var taxRateListLabelledTextView = new ListPickList(Context, AppStrings.TaxRate)
				{
					ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
					DisplayPath = "Description",
					IsEnabled = !ViewModel.EstimateTemplateBOMLine.EstimateTemplate.HasNoTax,
					IsTextBoundToSelectedItem = false
				};

				taxRateListLabelledTextView.LegacyBindings.Add("SelectedItem", ViewModel.EstimateTemplateBOMLine, "TaxRate",
					LegacyBindingMode.TwoWay);

				taxRateListLabelledTextView.LegacyBindings.Add("Text", ViewModel.EstimateTemplateBOMLine, "TaxRateDescription",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(taxRateListLabelledTextView);
		}
	}
}
