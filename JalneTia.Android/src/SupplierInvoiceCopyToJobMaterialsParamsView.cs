/*
 * Form that collects the settings for copying a supplier invoice into job materials: a markup
 * percentage for miscellaneous lines and an optional cost-incurred date, both bound under the view
 * model's Object. The toolbar's Done calls the view model's Done. Its left button cancels when the
 * view is shown modally and goes back otherwise.
 */
using System;

using Android.Widget;


using JalneTia.Common;
using JalneTia.Framework.Controls;
namespace JalneTia
{
	public class SupplierInvoiceCopyToJobMaterialsParamsView : ToolBarTableView<SupplierInvoiceCopyToJobMaterialsParamsViewModel>
	{
		public SupplierInvoiceCopyToJobMaterialsParamsView(MainActivity mainActivity, SupplierInvoiceCopyToJobMaterialsParamsViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.SelectJobSupplierInvoice;

			// A modal screen offers Cancel and any other presentation offers Back; each button
			// gets an automation id naming its role.
			if (ViewModel.PresentationStyle == ViewPresentationStyle.Modal)
			{
				toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
			}
			else
			{
				toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.Back()).SetAutomationIdForView("Back");
			}

			var toolBarDone = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done()).SetAutomationIdForView("Done");
			toolBar.RightView = toolBarDone;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section1 = new TableViewSection(Context);
			tableView.Sections.Add(section1);

			// Negative markup cannot be entered, and a zero value stays shown rather than being
			// cleared from the field.
			var materialsMarkupListLabelledEdit = new ListLabelledPercentageEdit(Context, AppStrings.MiscellaneousLinesMarkupPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			materialsMarkupListLabelledEdit.LegacyBindings.Add("Value", ViewModel, "Object.MiscellaneousLinesMarkupPercentage");
			section1.Add(materialsMarkupListLabelledEdit);

			var costIncurredTextDatePicker = new ListDatePicker(Context, AppStrings.CostIncurredDate);
			// The date may be left empty, as the hint says.
			costIncurredTextDatePicker.LegacyBindings.Add("Value", ViewModel, "Object.CostIncurredDate");
			costIncurredTextDatePicker.Hint = AppStrings.Optional;
			section1.Add(costIncurredTextDatePicker);
		}
	}
}
