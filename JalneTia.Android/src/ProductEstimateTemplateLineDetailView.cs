/*
 * Builds the edit screen for a product estimate template line. The toolbar's buttons call the view
 * model's Cancel and Done, and one table section holds fields bound through LegacyBindings to
 * EstimateTemplateLine. The product row is not a picker: tapping it asks the view model to run
 * product selection, and the row shows the ProductCode of whatever the Product binding holds. The
 * remaining rows match the other template line editors, with unit cost and gross profit left out
 * in customer mode and the tax picker enabled only while the template's HasNoTax is false.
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
	/// Editor for a product template line; the product is picked on a separate screen instead of
	/// from an inline list.
	/// </summary>
	public class ProductEstimateTemplateLineDetailView : ToolBarTableView<ProductEstimateTemplateLineDetailViewModel>
	{
		/// <summary>
		/// All building happens in the two overrides. The constructor only passes the activity and
		/// view model to the base.
		/// </summary>
		public ProductEstimateTemplateLineDetailView(MainActivity mainActivity, ProductEstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;
			// Both buttons call Cancel; for an existing line the button reads Remove.
			toolBar.LeftView = this.ViewModel.IsNew ?
				new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.Cancel) :
				new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, this.ViewModel.Cancel);
			// Done is present whether or not the line is new.
			toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
		}

		protected override void InitializeTableView(TableView tableView)
		{
			// A single section holds every row, and the order of the Add calls below sets the
			// on-screen order.
			TableViewSection infoSection = new TableViewSection(Context);
			tableView.Sections.Add(infoSection);

			// The row is a labelled text view with an arrow accessory, so it reads as a link to
			// another screen. DisplayPath picks ProductCode from the bound product for display,
			// and the Required hint shows while no product is set.
			var productListEntry = new ListLabelledTextView(Context, AppStrings.Product)
			{
				Hint = AppStrings.Required,
				RightItemAccessoryType = ListItemAccessoryType.Arrow,
				DisplayPath = nameof(ProductEntity.ProductCode)
			};
			// Tapping opens the view model's product selection; the result returns through the
			// SelectedItem binding on Product.
			productListEntry.ItemClick += (s, e) =>
			{
				// This call only starts the selection. The chosen product reaches the row through
				// the Product binding below, not through a return value here.
				this.ViewModel.SelectProduct();
			};

			// The binding is attached after the click handler. The row's SelectedItem follows the
			// line's Product, so a change made during selection is reflected here.
			productListEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, "Product");
			infoSection.Add(productListEntry);

			var descriptionListEntry = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Required,
				Orientation = global::Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Medium
			};
			descriptionListEntry.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Description");
			infoSection.Add(descriptionListEntry);

			// Groups come from the line's template, so a group from another template cannot be
			// chosen here.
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
				// The picker closes before a new group is added.
				estimateTemplateLineGroupListEntry.PopFromWorkspace(false);
				ViewModel.AddNewEstimateTemplateLineGroup();
			};
			infoSection.Add(estimateTemplateLineGroupListEntry);

			// Quantity rejects negatives, and with ClearWhenZero off, a zero quantity stays
			// visible.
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
				// Unit cost accepts negatives and uses the price format. It is left out entirely
				// in customer mode rather than shown disabled.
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

			// The discount percentage cannot be negative, unlike cost and price.
			var discountPercentageEntry = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			discountPercentageEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "DiscountPercentage");
			infoSection.Add(discountPercentageEntry);

			// Gross profit is shown only outside customer mode and cannot be edited.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var grossProfitTextField = new ListLabelledTextView(Context, AppStrings.GrossProfit)
				{
					IsEnabled = false
				};
				grossProfitTextField.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "GrossProfit",
					LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

				infoSection.Add(grossProfitTextField);
			}

			// The amount row has no fixed caption. Its label is bound to the view model's
			// AmountLabelText and its text to the line's Amount, both one-way.
			var amountTextField = new ListLabelledTextView(Context)
			{
				IsEnabled = false
			};
			amountTextField.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
			amountTextField.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Amount",
				LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

			infoSection.Add(amountTextField);

			// Active tax rates are read once as the items source when the table is built.
			var taxRateEntry = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
				DisplayPath = "Description"
			};
			taxRateEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRate));
			// Tax selection is disabled while the template's HasNoTax is true.
			taxRateEntry.LegacyBindings.Add("IsEnabled", this.ViewModel.EstimateTemplateLine.EstimateTemplate, "HasNoTax",
				LegacyBindingMode.OneWay, new InvertedBooleanConverter());

			infoSection.Add(taxRateEntry);
		}

		/// <summary>
		/// Inside InitializeTableView the name tableView refers to the method's parameter, not to
		/// this property. Nothing in this class assigns the property.
		/// </summary>
		public TableView tableView { get; set; }
	}
}
