/*
 * Builds a one-section form for choosing which of a job's estimates to copy into job tasks. The
 * toolbar's Cancel and Done buttons hand off to the view model, and the single picker writes the
 * chosen estimate back to ViewModel.Object.Estimate through a two-way binding.
 */
using System;
using Android.OS;
using Android.Views;
using JalneTia.Framework.Bindings;
using JalneTia.Framework.Views;

namespace JalneTia
{
    public class EstimateCopyToJobTasksParamsView : ToolBarTableView<EstimateCopyToJobTasksParamsViewModel>
    {
        public EstimateCopyToJobTasksParamsView(MainActivity mainActivity, EstimateCopyToJobTasksParamsViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.SelectJobEstimate;
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;
            var okButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = okButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // The choices come from the job on ViewModel.Object, so Object.Job must be set before
            // the table is built. Each estimate is listed by its EstimateNumber.
            var pl = new ListPickList(Context, AppStrings.Estimate);
            pl.ItemsSource = ViewModel.Object.Job.Estimates;
            pl.DisplayPath = "EstimateNumber";
            pl.Hint = AppStrings.Required;
            pl.Bindings.Add("SelectedItem", ViewModel, "Object.Estimate", BindingMode.TwoWay);
            section.Add(pl);

        }
    }
}
