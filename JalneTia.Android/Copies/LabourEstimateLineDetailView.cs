/*
 * Edits a labour estimate line. Cancel and Done in the toolbar hand control to the view model, and
 * the fields are bound by path under ViewModel.EstimateLine. Only the group picker is tied to
 * Estimate.CanUpdate. The tax picker is enabled through an inverted binding on HasNoTax, and no
 * other field has a binding on IsEnabled. OnShow calls SendScreenData before the base show logic
 * runs.
 */
using System;
using Android.Views;
using Android.Widget;
using SegmentedControl.FormsPlugin.Abstractions;
using Mellatra.DomainEntities;
using Mellatra.UI.Common.ViewModels.Estimates;
using Mellatra.Droid.UI.Common;

namespace JalneTia
{
	public class LabourEstimateLineDetailView:ToolBarTableView<LabourEstimateLineDetailViewModel>
	{
		public LabourEstimateLineDetailView(MainActivity mainActivity, LabourEstimateLineDetailViewModel viewModel)
		:base(mainActivity,viewModel)
		{
			
		}

		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;
			ToolBarButton left = new ToolBarButton(this.Context, SystemButtonType.Cancel, ()=>
			{
					ViewModel.Cancel();
				});
				toolBar.LeftView = left;
				
				ToolBarButton right = new ToolBarButton(this.Context, SystemButtonType.Done, ()=>
				{
					ViewModel.Done();
				});
				toolBar.RightView = right;
		}

		protected override void InitializeTableView (TableView tableView)
		{
		
			TableViewSection section = new TableViewSection (this.Context);
			tableView.Sections.Add (section);

			 ListPickList workType = new ListPickList (this.Context, AppStrings.WorkType);
			workType.ItemsSource = MellatraDomainContext.Default.ActiveWorkTypes;
			// Besides the initial list, the picker gets a function that returns the current active
			// work types; the add handler below calls Refresh after a work type is created.
			workType.ItemsSourceFunc=()=>MellatraDomainContext.Default.ActiveWorkTypes;
			workType.DisplayPath = "Name";
			workType.Bindings.Add ("SelectedItem", this.ViewModel, "EstimateLine.WorkType");
			// The add button is offered only to staff whose role can access settings.
			if (AppContext.Current.StaffMember.Role.CanAccessSettings) {
				workType.IsAddButtonVisible = true;
				// The handler is assigned with =, so it replaces any existing one. It awaits
				// AddNewWorkType and refreshes the picker only when that call returns true.
				workType.AddButtonClick = async (sender, args) => {
					var result = await ViewModel.AddNewWorkType ();
					if (result)  {
							workType.Refresh();
					}
				};
			}
			section.Add (workType);

			var listLL=new ListLabelledEditText(Context, AppStrings.Description);
			// The hint marks the description as required; this view does not enforce it.
			listLL.Hint = AppStrings.Required;
			listLL.Orientation=Orientation.Vertical;
			listLL.IsMultiline=true;
			listLL.EntrySize = MultilineEntrySize.Large;
			listLL.Bindings.Add("Text", this.ViewModel, "EstimateLine.Description");
			section.Add (listLL);

			ListPickList estimateLineGroup = new ListPickList (this.Context, AppStrings.EstimateLineGroup);
			estimateLineGroup.DisplayPath = "DisplayName";
			estimateLineGroup.ItemsSource = this.ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add ("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
			estimateLineGroup.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
			estimateLineGroup.Hint = AppStrings.None;

			estimateLineGroup.IsAddButtonVisible= true;
			estimateLineGroup.AddButtonClick +=  (s, e) =>
			{
				// The picker's page is popped before the view model adds a new group.
				estimateLineGroup.PopFromWorkspace(false);
				ViewModel.AddNewEstimateLineGroup();
			};

			section.Add (estimateLineGroup);

			var quList = new ListLabelledNumberEdit (this.Context, AppStrings.Quantity);
			quList.DecimalFormat = DecimalFormat.Quantity;
			// Quantity may not go negative, while unit cost and unit price may.
			quList.AllowNegatives = false;  
			quList.ClearWhenZero = false;//允许为0
			quList.Bindings.Add ("Value", this.ViewModel, "EstimateLine.Quantity");
			section.Add (quList);
			// Unit cost is hidden in customer mode, as is gross profit below.
			if(!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var ucList = new ListLabelledNumberEdit (this.Context, AppStrings.UnitCost);
				ucList.DecimalFormat = DecimalFormat.Price;
				ucList.AllowNegatives = true;  //允许为负值
				ucList.ClearWhenZero = false;//允许为0
				ucList.Bindings.Add ("Value", this.ViewModel, "EstimateLine.UnitCost");
				section.Add (ucList);
			}
			var upList = new ListLabelledNumberEdit (this.Context, AppStrings.UnitSellPrice);
			upList.DecimalFormat = DecimalFormat.Price;
			upList.AllowNegatives = true;  //允许为负值
			upList.ClearWhenZero = false;//允许为0
			upList.Bindings.Add ("Value", this.ViewModel, "EstimateLine.UnitPrice");
			section.Add (upList);

			var discountList = new ListLabelledPercentageEdit (this.Context, AppStrings.DiscountPercentage);
			discountList.AllowNegatives = false; 
			discountList.ClearWhenZero = false;//允许为0
			discountList.Bindings.Add ("Value", this.ViewModel, "EstimateLine.DiscountPercentage");
			section.Add (discountList);

			if (!AppContext.Current.UserSettings.IsCustomerMode) {
				var gpList=new ListLabelledTextView(this.Context, AppStrings.GrossProfit);
				gpList.IsEnabled = false;
				// Gross profit is one-way and currency-formatted, so it is shown but never edited
				// here.
				gpList.Bindings.Add ("Text", this.ViewModel, "EstimateLine.GrossProfit", mode: Xamarin.Forms.BindingMode.OneWay,converter: new CurrencyToStringTypeConverter());
				section.Add (gpList);
			}

			var amountList=new ListLabelledTextView(this.Context);
			// The amount caption is bound to AmountLabelText, so it can change while the view is
			// open.
			amountList.Bindings.Add("LabelText",this.ViewModel,"AmountLabelText");
			amountList.IsEnabled = false;
			amountList.Bindings.Add ("Text", this.ViewModel, "EstimateLine.Amount", mode: Xamarin.Forms.BindingMode.OneWay,converter: new CurrencyToStringTypeConverter());
			section.Add (amountList);

			var taxList = new ListPickList (this.Context, AppStrings.TaxRate);
			taxList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
			taxList.DisplayPath ="Description";
			taxList.Bindings.Add ("SelectedItem", this.ViewModel, "EstimateLine.TaxRate");
			// The binding is one-way through InvertedBooleanConverter, so the picker is disabled
			// whenever the estimate has HasNoTax set and re-enables if that flag clears.
			taxList.Bindings.Add ("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax",Xamarin.Forms.BindingMode.OneWay,new InvertedBooleanConverter());
			section.Add (taxList);

		}

		protected override void OnShow ()
		{
			// The view model sends its screen data first, and then the base OnShow runs.
			ViewModel.SendScreenData();
			base.OnShow ();
		}

	}
}
