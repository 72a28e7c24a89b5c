/*
 * Builds the edit screen for a miscellaneous estimate template line. The toolbar buttons hand off
 * to the view model's Cancel and Done, and a single table section holds fields bound through
 * LegacyBindings to the view model's EstimateTemplateLine. Rows appear on screen in the order they
 * are added to the section. Unit cost and gross profit are left out in customer mode. Gross
 * profit, amount, the amount caption and the tax picker's enabled state are one-way bindings that
 * follow the line, the view model and the template.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.App;
using Android.Widget;
using Android.Content.Res;
namespace JalneTia
{
	/// <summary>
	/// Editor for a miscellaneous template line, with the same fields as the labour editor minus
	/// the work type.
	/// </summary>
	public class MiscEstimateTemplateLineDetailView : ToolBarTableView<MiscEstimateTemplateLineDetailViewModel>
	{
		/// <summary>
		/// The constructor does no setup of its own. The toolbar and the table are built in the two
		/// overrides below, from the view model passed in here.
		/// </summary>
		public MiscEstimateTemplateLineDetailView(MainActivity mainActivity, MiscEstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;
			// Both buttons call Cancel; the label shows Remove for an existing line.
			toolBar.LeftView = this.ViewModel.IsNew ?
				new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.Cancel) :
				new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, this.ViewModel.Cancel);
			// Done sits on the right for new and existing lines alike, so saving does not depend
			// on IsNew.
			toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
		}

		protected override void InitializeTableView(TableView tableView)
		{
			// Every field goes into this one section, so a new row added later in the method
			// appears below the existing ones.
			TableViewSection infoSection = new TableViewSection(Context);
			tableView.Sections.Add(infoSection);

			var descriptionListEntry = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Required,
				Orientation = global::Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Medium
			};
			descriptionListEntry.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Description");
			infoSection.Add(descriptionListEntry);

			// The group list is the line's own template's groups, so only groups of that template
			// can be picked. With nothing selected, the picker shows the None hint.
			var estimateTemplateLineGroupListEntry = new ListPickList(this.Context, AppStrings.EstimateLineGroup)
			{
				DisplayPath = "DisplayName",
				ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
				Hint = AppStrings.None,
				IsAddButtonVisible = true,
				IsEnabled = true
			};

			estimateTemplateLineGroupListEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, "EstimateTemplateLineGroup");
			estimateTemplateLineGroupListEntry.AddButtonClick += (s, e) =>
			{
				// The picker closes before the new-group flow starts.
				estimateTemplateLineGroupListEntry.PopFromWorkspace(false);
				// The view model runs the add-group flow. This handler does not refresh the picker
				// or set the selection itself.
				ViewModel.AddNewEstimateTemplateLineGroup();
			};
			infoSection.Add(estimateTemplateLineGroupListEntry);

			// Quantity uses the quantity decimal format and rejects negatives. With ClearWhenZero
			// off, a value of 0 stays in the field.
			var quantityEntry = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
			{
				DecimalFormat = DecimalFormat.Quantity,
				AllowNegatives = false,
				ClearWhenZero = false
			};
			quantityEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "Quantity");
			infoSection.Add(quantityEntry);

			// Hide unit cost from customer mode 
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				// Cost and sell price share the price format and both accept negatives, so a unit
				// price such as -10 can be entered.
				var unitCostEntry = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false
				};
				unitCostEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "UnitCost");
				infoSection.Add(unitCostEntry);
			}

			var unitPriceEntry = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
			{
				DecimalFormat = DecimalFormat.Price,
				AllowNegatives = true,
				ClearWhenZero = false
			};
			unitPriceEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "UnitPrice");
			infoSection.Add(unitPriceEntry);

			// The discount is entered as a percentage and cannot go below zero.
			var discountPercentageEntry = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			discountPercentageEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "DiscountPercentage");
			infoSection.Add(discountPercentageEntry);

			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				// Gross profit is read-only. It is a one-way binding through the currency
				// converter, so the field only reflects the line's computed value.
				var grossProfitTextField = new ListLabelledTextView(Context, AppStrings.GrossProfit)
				{
					IsEnabled = false
				};
				grossProfitTextField.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "GrossProfit",
					LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

				infoSection.Add(grossProfitTextField);
			}

			// No caption is passed here, because the LabelText binding below supplies it.
			var amountTextField = new ListLabelledTextView(Context)
			{
				IsEnabled = false
			};
			// The view model supplies the amount caption; the value itself is a one-way currency
			// binding to the line.
			amountTextField.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
			amountTextField.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Amount",
				LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

			infoSection.Add(amountTextField);

			// The tax rates are read from the domain context's active tax rates once, when the
			// table is built.
			var taxRateEntry = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
				DisplayPath = "Description"
			};
			taxRateEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRate));
			// The tax picker is disabled while the template has no tax.
			taxRateEntry.LegacyBindings.Add("IsEnabled", this.ViewModel.EstimateTemplateLine.EstimateTemplate, "HasNoTax",
				LegacyBindingMode.OneWay, new InvertedBooleanConverter());

			infoSection.Add(taxRateEntry);
		}
	}
}
