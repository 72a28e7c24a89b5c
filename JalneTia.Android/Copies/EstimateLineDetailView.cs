/*
 * Shows and edits one estimate line, with a Back toolbar button and one section of fields bound by
 * path under ViewModel.EstimateLine. Most of these fields are enabled only while
 * EstimateLine.Estimate.CanUpdate is true. The CostType check picks the layout. Material lines
 * lock unit cost and unit price and get an extra list of BOM components whose rows open
 * EditEstimateBOMLine; other lines get a tax rate picker instead. Cost and gross profit rows
 * appear only outside customer mode. A Delete button is added last, and only when the estimate can
 * be updated.
 */
using System;

using Android.Widget;
using Mellatra.DomainEntities;
using Mellatra.UI.Common.ViewModels.Estimates;
using Mellatra.Droid.UI.Common;

namespace JalneTia
{
	public class EstimateLineDetailView:ToolBarTableView<EstimateLineDetailViewModel>
	{
		public EstimateLineDetailView(MainActivity mainActivity, EstimateLineDetailViewModel viewModel)
		:base(mainActivity,viewModel)
		{
			
		}

		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;

			ToolBarButton left = new ToolBarButton(this.Context, SystemButtonType.Back, ()=>
				{
					// Back pops this view straight away, without going through the view model.
					this.PopFromWorkspace(true);
				});

			toolBar.LeftView = left;
		}

		protected override void InitializeTableView (TableView tableView)
		{
				
			// This is computed once while the table is built, so a later change to CostType does
			// not switch the layout.
			bool isMaterial = ViewModel.EstimateLine.CostType == 4; //物料

			TableViewSection section = new TableViewSection (this.Context);
			tableView.Sections.Add (section);

			ListLabelledTextView itemCodeView = new ListLabelledTextView (this.Context,AppStrings.ItemCode);
			// The item code is display-only and is never tied to CanUpdate.
			itemCodeView.IsEnabled = false;
			itemCodeView.Bindings.Add ("Text",ViewModel,"EstimateLine.ItemCode");
			section.Add (itemCodeView);

			ListLabelledEditText descriptionView = new ListLabelledEditText (this.Context,AppStrings.Description);
			descriptionView.Orientation = Android.Widget.Orientation.Vertical;
			descriptionView.IsMultiline = true;
			descriptionView.EntrySize = MultilineEntrySize.Large;
			descriptionView.Bindings.Add ("Text", this.ViewModel,"EstimateLine.Description");
			descriptionView.Bindings.Add ("IsEnabled", this.ViewModel, "EstimateLine.Estimate.CanUpdate");
			section.Add (descriptionView);

			ListPickList estimateLineGroup = new ListPickList (this.Context, AppStrings.EstimateLineGroup);
			estimateLineGroup.DisplayPath = "DisplayName";
			// The choices come from the parent estimate, so only that estimate's groups are
			// offered.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add ("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
			estimateLineGroup.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
			estimateLineGroup.Hint = AppStrings.None;

			// The user can clear the group; the None hint is then shown.
			estimateLineGroup.AllowUnselect = true;
			estimateLineGroup.IsAddButtonVisible= true;
			estimateLineGroup.AddButtonClick +=  (s, e) =>
				{
					// The picker's own page is popped first, and only then does the view model add
					// a new group.
					estimateLineGroup.PopFromWorkspace(false);
					ViewModel.AddNewEstimateLineGroup();
				};

			section.Add (estimateLineGroup);

			var quList = new ListLabelledNumberEdit (this.Context, AppStrings.Quantity);
			quList.DecimalFormat = DecimalFormat.Quantity;
			// Quantity may not go negative, while unit cost and unit price below may.
			quList.AllowNegatives = false; 
			quList.ClearWhenZero = false;//允许为0
			quList.Bindings.Add ("Value", ViewModel, "EstimateLine.Quantity");
			quList.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

			section.Add (quList);

			if(!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var ucList = new ListLabelledNumberEdit (this.Context, AppStrings.UnitCost);
				ucList.DecimalFormat = DecimalFormat.Price;
				ucList.AllowNegatives = true;  //允许为负值
				ucList.ClearWhenZero = false;//允许为0
				// The source here is the EstimateLine object itself, not the ViewModel path that
				// the other fields use.
				ucList.Bindings.Add ("Value", ViewModel.EstimateLine, "UnitCost");
				// On material lines the field is fixed as disabled instead of being bound to
				// CanUpdate, so it stays read-only even on an editable estimate.
				if(isMaterial)
				{
					ucList.IsEnabled = false;
				}
				else
					ucList.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

				section.Add (ucList);
			}
		
			var upList = new ListLabelledNumberEdit (this.Context, AppStrings.UnitSellPrice);
			upList.DecimalFormat = DecimalFormat.Price;
			upList.AllowNegatives = true;  //允许为负值
			upList.ClearWhenZero = false;//允许为0
			upList.Bindings.Add ("Value", ViewModel, "EstimateLine.UnitPrice");
			if(isMaterial)
			{
				upList.IsEnabled = false;
			}
			else
				upList.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

			section.Add (upList);

			var discountList = new ListLabelledPercentageEdit (this.Context, AppStrings.DiscountPercentage);
			discountList.AllowNegatives = false; 
			discountList.ClearWhenZero = false;//允许为0
			discountList.Bindings.Add ("Value", ViewModel, "EstimateLine.DiscountPercentage");
			discountList.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
			section.Add (discountList);

			if (!AppContext.Current.UserSettings.IsCustomerMode) {

				var gpList=new ListLabelledTextView(this.Context, AppStrings.GrossProfit);
				gpList.IsEnabled = false;
				// Gross profit is read one-way and formatted as currency text; the user never
				// edits it.
				gpList.Bindings.Add ("Text", ViewModel, "EstimateLine.GrossProfit", mode: Xamarin.Forms.BindingMode.OneWay,converter: new CurrencyToStringTypeConverter());
				section.Add (gpList);
			}

			var amountList=new ListLabelledTextView(this.Context);
			// The caption is bound to AmountLabelText, so the label can change while the view is
			// open.
			amountList.Bindings.Add("LabelText",this.ViewModel,"AmountLabelText");
			amountList.IsEnabled = false;
			amountList.Bindings.Add ("Text", ViewModel, "EstimateLine.Amount", mode: Xamarin.Forms.BindingMode.OneWay,converter: new CurrencyToStringTypeConverter());
			section.Add (amountList);

			if (isMaterial) {

				TableViewListSection bomSection = new TableViewListSection (this.Context, AppStrings.BOMComponents, true);
				bomSection.GetItemViewType += (s, e) => {
					e.ViewType = typeof(EstimateBOMLineListItemView);
				};
				bomSection.ItemClick += (s, e) =>{
					var bl = (EstimateBOMLineEntity)e.Item;
					this.ViewModel.EditEstimateBOMLine(bl);
				};
				// The component list is bound one-way; each tapped item is cast to
				// EstimateBOMLineEntity and handed to EditEstimateBOMLine.
				bomSection.Bindings.Add ("ItemsSource", ViewModel, "EstimateLine.EstimateBOMLines", mode: Xamarin.Forms.BindingMode.OneWay);
				tableView.Sections.Add (bomSection);

			} else {

				ListPickList taxList = new ListPickList (this.Context, AppStrings.TaxRate);
				taxList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
				taxList.DisplayPath = "Description";
				// This is evaluated once rather than bound. The picker is enabled only if the
				// estimate can be updated and does not have HasNoTax set, and a later change to
				// either value does not toggle it.
				taxList.IsEnabled = this.ViewModel.EstimateLine.Estimate.CanUpdate && !this.ViewModel.EstimateLine.Estimate.HasNoTax;
				taxList.Bindings.Add ("SelectedItem", ViewModel, "EstimateLine.TaxRate");
				// The displayed text comes from TaxRateDescription rather than from the selected
				// item.
				taxList.IsTextBoundToSelectedItem = false;
				taxList.Bindings.Add ("Text", this.ViewModel, "EstimateLine.TaxRateDescription");
				section.Add (taxList);

			}

			if(this.ViewModel.EstimateLine.Estimate.CanUpdate)
			{
				// For non-material lines the delete button goes at the end of the main section.
				// For material lines a new section is added after the BOM list, so the button sits
				// below the components.
				TableViewSection buttonSection =section;
				if (isMaterial) {
					buttonSection = new TableViewSection (this.Context);
					tableView.Sections.Add (buttonSection);
				}

				ListButton deleteListButton = new ListButton (this.Context, SystemButtonType.Delete, () => {
					ViewModel.Delete ();
				});

				buttonSection.Add (deleteListButton);
			}

		}

	}
}
