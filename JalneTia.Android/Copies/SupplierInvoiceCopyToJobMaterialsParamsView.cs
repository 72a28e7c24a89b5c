/*
 * Builds the options form for copying a supplier invoice to job materials: a markup percentage for
 * miscellaneous lines and an optional cost-incurred date, both bound into the view model's Object.
 * The left toolbar button depends on how the view is presented: Cancel when it is modal, Back
 * otherwise, each calling the matching view model method. Done always sits on the right and calls
 * the view model's Done.
 */
using Android.Content;

namespace JalneTia
{
    public class SupplierInvoiceCopyToJobMaterialsParamsView : ToolBarTableView<SupplierInvoiceCopyToJobMaterialsParamsViewModel>
    {
        #region Constructors

        public SupplierInvoiceCopyToJobMaterialsParamsView(MainActivity mainActivity, SupplierInvoiceCopyToJobMaterialsParamsViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.SelectJobSupplierInvoice;

            // A modal presentation gets Cancel, while any other presentation style gets Back.
            if (ViewModel.ViewPresentationStyle == ViewPresentationStyle.Modal)
            {
                var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
                toolBar.LeftView = cancelButton;
            }
            else
            {
                var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.Back());
                toolBar.LeftView = backButton;
            }

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            var miscellaneousLinesMarkupPercentage = new ListLabelledPercentageEdit(Context, AppStrings.MiscellaneousLinesMarkupPercentage);
            // The markup cannot be negative, and a zero stays visible so that 0% shows as an
            // explicit value instead of an empty field.
            miscellaneousLinesMarkupPercentage.AllowNegatives = false;
            miscellaneousLinesMarkupPercentage.ClearWhenZero = false;
            miscellaneousLinesMarkupPercentage.Bindings.Add("Value", ViewModel, "Object.MiscellaneousLinesMarkupPercentage");
            section1.Add(miscellaneousLinesMarkupPercentage);

            var datePicker = new ListDatePicker(Context, AppStrings.CostIncurredDate);
            // The date is optional, as the hint tells the user.
            datePicker.Bindings.Add("Value", ViewModel, "Object.CostIncurredDate");
            datePicker.Hint = AppStrings.Optional;
            section1.Add(datePicker);
        }

        #endregion
    }
}
