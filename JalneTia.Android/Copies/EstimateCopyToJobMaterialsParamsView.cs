/*
 * Builds a form for choosing one of the job's estimates and binds the choice to the view model's
 * Object.Estimate. The toolbar's Cancel and Done buttons call the view model's matching methods.
 */
using Android.Content;

namespace JalneTia
{
    public class EstimateCopyToJobMaterialsParamsView : ToolBarTableView<EstimateCopyToJobMaterialsParamsViewModel>
    {
        #region Constructors

        public EstimateCopyToJobMaterialsParamsView(MainActivity mainActivity, EstimateCopyToJobMaterialsParamsViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.SelectJobEstimate;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            var estimatePickList = new ListPickList(Context, AppStrings.Estimate);
            // Only estimates already attached to Object.Job are offered, each shown by its
            // EstimateNumber property, and the Required hint marks the field for the user.
            estimatePickList.ItemsSource = ViewModel.Object.Job.Estimates;
            estimatePickList.DisplayPath = "EstimateNumber";
            estimatePickList.Hint = AppStrings.Required;
            estimatePickList.Bindings.Add("SelectedItem", ViewModel, "Object.Estimate");
            section1.Add(estimatePickList);
        }

        #endregion
    }
}
