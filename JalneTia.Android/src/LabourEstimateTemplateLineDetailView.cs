/*
 * Builds the edit screen for a labour estimate template line: a toolbar plus a single table
 * section of editors, each bound to the view model's EstimateTemplateLine. InitializeTableView
 * dereferences both the line and its EstimateTemplate, so both must be set beforehand. Customer
 * mode and the staff role are read while the table is built and decide which fields and buttons
 * appear. Gross profit and amount are computed values, shown disabled and bound one-way.
 */
using Android.Content;
using Android.Util;
using Android.Views;

using Android.App;
using Android.OS;
using Android.Widget;

using Android.Content.Res;

namespace JalneTia
{
	public class LabourEstimateTemplateLineDetailView : ToolBarTableView<LabourEstimateTemplateLineDetailViewModel>
	{
		public LabourEstimateTemplateLineDetailView(MainActivity mainActivity, LabourEstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{

		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;
			// A new line gets a standard cancel button and an existing line gets a grey Remove
			// button, yet both call ViewModel.Cancel.
			toolBar.LeftView = this.ViewModel.IsNew ?
				new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.Cancel) :
				new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, this.ViewModel.Cancel);
			toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, this.ViewModel.Done);
		}

		protected override void InitializeTableView(TableView tableView)
		{
			TableViewSection infoSection = new TableViewSection(Context);
			tableView.Sections.Add(infoSection);

			// Unlike the tax rate list, the items come from a function rather than a fixed list.
			// The picker is refreshed only when AddNewWorkType completes with true.
			var workTypeEntry = new ListPickList(Context, AppStrings.WorkType)
			{
				ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
				DisplayPath = nameof(WorkTypeEntity.Name)
			};
			workTypeEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, "WorkType");

		    // Adding work types from the picker is offered only to staff whose role can access
		    // settings.
		    if (AppContext.Current.StaffMember.Role.CanAccessSettings)
		    {
		        workTypeEntry.IsAddButtonVisible = true;
		        workTypeEntry.AddButtonClick = async (sender, args) =>
		        {
		            if (await ViewModel.AddNewWorkType())
		            {
		                workTypeEntry.Refresh();
		            }
		        };
		    }

			infoSection.Add(workTypeEntry);

			var descriptionListEntry = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Hint = AppStrings.Required,
				Orientation = global::Android.Widget.Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Medium
			};
			descriptionListEntry.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Description");
			infoSection.Add(descriptionListEntry);

			// Reads the line's EstimateTemplate directly, so the line must already belong to a
			// template. That template's line groups are the items to pick from, and the hint is
			// None.
			var estimateTemplateLineGroupListEntry = new ListPickList(this.Context, AppStrings.EstimateLineGroup)
			{
				DisplayPath = "DisplayName",
				ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
				Hint = AppStrings.None,
				IsAddButtonVisible = true,
				IsEnabled = true
			};

			estimateTemplateLineGroupListEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, "EstimateTemplateLineGroup");
			// The picker is popped from the workspace first, and only then is the view model asked
			// to add a new group.
			estimateTemplateLineGroupListEntry.AddButtonClick += (s, e) =>
			{
				estimateTemplateLineGroupListEntry.PopFromWorkspace(false);
				ViewModel.AddNewEstimateTemplateLineGroup();
			};
			infoSection.Add(estimateTemplateLineGroupListEntry);

			// Quantity rejects negatives, while unit cost and unit sell price accept them. Every
			// number field here sets ClearWhenZero to false.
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

			// Discount percentage disallows negatives, like quantity.
			var discountPercentageEntry = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			discountPercentageEntry.LegacyBindings.Add("Value", this.ViewModel.EstimateTemplateLine, "DiscountPercentage");
			infoSection.Add(discountPercentageEntry);

			// Gross profit appears only outside customer mode, as disabled text bound one-way and
			// formatted as currency, so it shows the line's value but cannot be edited.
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

			var amountTextField = new ListLabelledTextView(Context)
			{
				IsEnabled = false
			};
			// The label comes from the view model's AmountLabelText rather than a fixed string,
			// and the value is the line's Amount formatted as currency.
			amountTextField.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
			amountTextField.LegacyBindings.Add("Text", this.ViewModel.EstimateTemplateLine, "Amount",
				LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

			infoSection.Add(amountTextField);

			var taxRateEntry = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
				DisplayPath = "Description"
			};
			taxRateEntry.LegacyBindings.Add("SelectedItem", this.ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.TaxRate));
			// The tax rate picker is enabled only while the template's HasNoTax is false, through
			// the inverted boolean converter.
			taxRateEntry.LegacyBindings.Add("IsEnabled", this.ViewModel.EstimateTemplateLine.EstimateTemplate, "HasNoTax",
				LegacyBindingMode.OneWay, new InvertedBooleanConverter());

			infoSection.Add(taxRateEntry);

		}
	}
}
