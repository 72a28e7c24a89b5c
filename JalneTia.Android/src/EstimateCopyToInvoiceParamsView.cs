/*
 * Shows the options for copying an estimate to an invoice. There are two checkboxes, one for
 * merging estimate groups into a single line and one for merging BOMs into a single line, and each
 * binds two-way to a flag on ViewModel.Object. Cancel and Done only forward to the view model.
 * Unlike the other screens here, these controls get no automation ids.
 */
using Android.Content;

namespace JalneTia
{
	public class EstimateCopyToInvoiceParamsView : ToolBarTableView<EstimateCopyToInvoiceParamsViewModel>
	{
		public EstimateCopyToInvoiceParamsView(MainActivity mainActivity, EstimateCopyToInvoiceParamsViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #region Initialization
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.CopyToInvoice;

            var leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = leftButton;

            var rightButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            });
            toolBar.RightView = rightButton;
        }

        protected override void InitializeTableView(TableView tableView)
		{
			var optionsSection = new TableViewSection(Context);
			tableView.Sections.Add(optionsSection);

			var groupEstimateGroupsIntoASingleLineCheckbox =
				new ListLabelledCheckBox(Context, AppStrings.GroupEstimateGroupsIntoASingleLine);
			// The labels are long, so they may wrap onto several lines instead of being cut off.
			groupEstimateGroupsIntoASingleLineCheckbox.IsLabelTextMultiline = true;
			// Ticking writes straight into the options object, so by the time Done is tapped,
			// Object already holds the current choices.
			groupEstimateGroupsIntoASingleLineCheckbox.LegacyBindings.Add("IsChecked", ViewModel, "Object.GroupEstimateGroupsIntoASingleLine",
				bindingMode: LegacyBindingMode.TwoWay);
			optionsSection.Add(groupEstimateGroupsIntoASingleLineCheckbox);

			var groupBOMsIntoASingleLineCheckbox =
				new ListLabelledCheckBox(Context, AppStrings.GroupBOMsIntoASingleLine);
			groupBOMsIntoASingleLineCheckbox.IsLabelTextMultiline = true;
			groupBOMsIntoASingleLineCheckbox.LegacyBindings.Add("IsChecked", ViewModel, "Object.GroupBOMsIntoASingleLine",
				bindingMode: LegacyBindingMode.TwoWay);
			optionsSection.Add(groupBOMsIntoASingleLineCheckbox);
		}
        #endregion
    }
}
