/*
 * Builds the edit screen for one BOM estimate template line: a toolbar with cancel or remove and
 * done buttons, a section of fields bound to ViewModel.EstimateTemplateLine, and a second section
 * that lists the line's BOM component rows. Each field is bound through LegacyBindings, so the
 * view holds no values of its own and the line entity is the shared state. BOM selection, adding a
 * line group and opening a component row are handed to view model methods. Cost and gross profit
 * rows are left out in customer mode.
 */
using System;
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;

namespace JalneTia
{
	/// <summary>
	/// BOMEstimateTemplateLineDetailView provides a UI to edit a BOM estimate template line.
	/// </summary>
	public class BOMEstimateTemplateLineDetailView : ToolBarTableView<BOMEstimateTemplateLineDetailViewModel>
	{		
		/// <summary>
		/// Initializes a new instance of the <see cref="BOMEstimateTemplateLineDetailView"/> class.
		/// </summary>
		/// <param name="mainActivity">The activity that will host this form.</param>
		/// <param name="viewModel">The BOMEstimateTemplateLineDetailViewModel that will be managed by this form.</param>
		public BOMEstimateTemplateLineDetailView(MainActivity mainActivity, BOMEstimateTemplateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{			
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
				// The left button depends on ViewModel.IsNew: a new line shows a Cancel system
				// button and an existing line shows a grey button captioned Remove. Both variants
				// call ViewModel.Cancel, so only the look changes.
				toolBar.Title = AppStrings.EstimateLine;
				toolBar.LeftView = ViewModel.IsNew 
					? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel) 
					: new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.Cancel);
				toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
		}

		protected override void InitializeTableView(TableView tableView)
		{
				// All editable fields share this single section; the BOM components list is added
				// later as a second section, so it appears below the fields.
				var tableViewSection = new TableViewSection(Context);
				tableView.Sections.Add(tableViewSection);

				// The BOM row shows the selected item's Description. The arrow accessory marks it
				// as a row that opens another screen.
				var bomPicklist = new ListLabelledTextView(Context, AppStrings.BOM)
				{
					Hint = AppStrings.Required,
					RightItemAccessoryType = ListItemAccessoryType.Arrow,
					DisplayPath = "Description"
				};
				
				//set a click event handler as we want to do a pick list dialog on click
				bomPicklist.ItemClick += (s, e) =>
				{
					// Picking is done by the view model; the chosen BOM comes back to this row
					// through the two-way SelectedItem binding below.
					ViewModel.SelectBOM();	
				};

				// The binding ties the row's SelectedItem to the line's BOM property, so a change
				// on either side shows up on the other.
				bomPicklist.LegacyBindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, "BOM", LegacyBindingMode.TwoWay);
				tableViewSection.Add(bomPicklist);

				var descriptionListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Description)
				{
					Hint = AppStrings.Required,
					Orientation = global::Android.Widget.Orientation.Vertical,
					IsMultiline = true,
					EntrySize = MultilineEntrySize.Large,
				};

				descriptionListLabelledEditText.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "Description",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(descriptionListLabelledEditText);

				// The group choices come from the parent template's EstimateTemplateLineGroups,
				// reached through EstimateTemplateLine.EstimateTemplate. The Hint None is shown
				// when no group is selected.
				var estimateTemplateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
				{
					DisplayPath = "DisplayName",
					Hint = AppStrings.None,
					IsEnabled = true,
					IsAddButtonVisible = true,
					ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups
				};

				estimateTemplateLineGroup.LegacyBindings.Add("SelectedItem", ViewModel.EstimateTemplateLine,
					"EstimateTemplateLineGroup", LegacyBindingMode.TwoWay);

				estimateTemplateLineGroup.AddButtonClick += (s, e) =>
				{
					// The pick list is taken off the workspace before the view model starts adding
					// a new group.
					estimateTemplateLineGroup.PopFromWorkspace(false);
					ViewModel.AddNewEstimateTemplateLineGroup();
				};

				tableViewSection.Add(estimateTemplateLineGroup);



				// Quantity rejects negatives, and ClearWhenZero false keeps an explicit 0 visible
				// instead of blanking the field.
				var quantityListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
				{
					DecimalFormat = DecimalFormat.Quantity,
					AllowNegatives = false, 
					ClearWhenZero = false,
				};

				quantityListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "Quantity", LegacyBindingMode.TwoWay);				
				tableViewSection.Add(quantityListLabelledNumberEdit);

				// Unit cost is shown only when the user is not in customer mode.
				if (!AppContext.Current.UserSettings.IsCustomerMode)
				{
					// The row is disabled, so it only displays UnitCost here even though its
					// binding is two-way.
					var unitCostListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
					{
						DecimalFormat = DecimalFormat.Price,
						AllowNegatives = true,
						ClearWhenZero = false,
						IsEnabled = false
					};

					unitCostListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "UnitCost",
						LegacyBindingMode.TwoWay);
					tableViewSection.Add(unitCostListLabelledNumberEdit);
				}

				// Like unit cost, the sell price is read-only on this screen. Negative values are
				// allowed for display.
				var unitSellPriceListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
				{
					DecimalFormat = DecimalFormat.Price,
					AllowNegatives = true,
					ClearWhenZero = false,
					IsEnabled = false
				};

				unitSellPriceListLabelledNumberEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "UnitPrice",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(unitSellPriceListLabelledNumberEdit);
				
				// The discount is the only price-related field on this screen that the user can
				// edit. Negatives are rejected.
				var discountListLabelledPercentEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
				{					
					AllowNegatives = false,
					ClearWhenZero = false,
				};

				discountListLabelledPercentEdit.LegacyBindings.Add("Value", ViewModel.EstimateTemplateLine, "DiscountPercentage",
					LegacyBindingMode.TwoWay);
				tableViewSection.Add(discountListLabelledPercentEdit);

				// Gross profit has the same customer-mode rule as unit cost.
				if (AppContext.Current.UserSettings.IsCustomerMode == false)
				{
					var grossProfitListLabelledTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit)
					{
						IsEnabled = false
					};

					// The one-way binding with CurrencyToStringTypeConverter formats the line's
					// GrossProfit as currency text, and the row never writes back.
					grossProfitListLabelledTextView.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "GrossProfit",
						LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					tableViewSection.Add(grossProfitListLabelledTextView);
				}

				// This row has no fixed label. Its caption comes from the view model's
				// AmountLabelText and its value from the line's Amount.
				var totalLabelledTextView =
					new ListLabelledTextView(Context)
					{
						IsEnabled = false
					};

				totalLabelledTextView.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText",
					LegacyBindingMode.TwoWay);
				totalLabelledTextView.LegacyBindings.Add("Text", ViewModel.EstimateTemplateLine, "Amount",
					LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				tableViewSection.Add(totalLabelledTextView);

				var bomComponentsSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);

				// Every row in this list uses EstimateTemplateBOMLineListItemView, which binds its
				// own title and detail text from the row item.
				bomComponentsSection.GetItemViewType += (s, e) => { e.ViewType = typeof (EstimateTemplateBOMLineListItemView); };

				bomComponentsSection.ItemClick += (s, e) =>
				{
					// Items in this list are cast to EstimateTemplateBOMLineEntity, so
					// EstimateTemplateBOMLines must hold only that type.
					ViewModel.EditEstimateTemplateBOMLine((EstimateTemplateBOMLineEntity) e.Item);
				};

				// ItemsSource follows the line's EstimateTemplateBOMLines one way, so the list
				// changes when that collection on the line is replaced.
				bomComponentsSection.LegacyBindings.Add("ItemsSource", ViewModel.EstimateTemplateLine, "EstimateTemplateBOMLines",
					LegacyBindingMode.OneWay);
				tableView.Sections.Add(bomComponentsSection);
		}
	}
}
