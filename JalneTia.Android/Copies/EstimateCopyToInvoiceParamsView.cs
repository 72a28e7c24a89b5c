/*
 * Builds the screen of options for copying an estimate to an invoice. The left and right toolbar
 * buttons hand control to the view model's Cancel and Done. A single table section holds two
 * checkboxes, each bound to a grouping flag under the view model's Object, so the chosen values
 * live on that object rather than in the view.
 */
using System;
using Mellatra.DomainEntities;
using Mellatra.UI.Common.ViewModels.Estimates;
using Mellatra.Droid.UI.Common;

namespace JalneTia
{
	public class EstimateCopyToInvoiceParamsView:ToolBarTableView<EstimateCopyToInvoiceParamsViewModel>
	{
		public EstimateCopyToInvoiceParamsView(MainActivity mainActivity, EstimateCopyToInvoiceParamsViewModel viewModel)
		:base(mainActivity,viewModel)
		{
			
		}

		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = AppStrings.CopyToInvoice;

			// Cancel goes on the left and Done on the right; neither handler closes the view
			// itself, which leaves closing to the view model.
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

			ListLabelledCheckBox booleanCheckBox=new ListLabelledCheckBox(this.Context, AppStrings.GroupEstimateGroupsIntoASingleLine);
			// A multiline label lets the long option text wrap instead of being cut off.
			booleanCheckBox.IsLabelTextMultiline = true;
			// The path is resolved through ViewModel.Object, so the checkbox reads and writes that
			// object's flag, not a property of the view model.
			booleanCheckBox.Bindings.Add("IsChecked",this.ViewModel,"Object.GroupEstimateGroupsIntoASingleLine");
			section.Add(booleanCheckBox);

			ListLabelledCheckBox booleanCheckBox2=new ListLabelledCheckBox(this.Context, AppStrings.GroupBOMsIntoASingleLine);
			booleanCheckBox2.IsLabelTextMultiline = true;
			booleanCheckBox2.Bindings.Add("IsChecked",this.ViewModel,"Object.GroupBOMsIntoASingleLine");
			section.Add(booleanCheckBox2);

		}
	}
}
