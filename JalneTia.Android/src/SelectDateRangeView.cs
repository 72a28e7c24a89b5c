/*
 * Date-range form with "from" and "to" date pickers. Each is bound two-way through a dotted path
 * to DateFrom or DateTo on the view model's DateRange, so edits are written onto that object.
 * Cancel and Done only call the view model.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class SelectDateRangeView : ToolBarTableView<SelectDateRangeViewModel>
    {
        public SelectDateRangeView(MainActivity mainActivity, SelectDateRangeViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.SelectDateRange;

            // Cancel
            ToolBarButton buttonCancel = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = buttonCancel;

            // Ok
            ToolBarButton buttonOk = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                // Done passes no values, because the chosen dates already sit on the view model
                // through the two-way bindings.
                ViewModel.Done();
            });
            toolBar.RightView = buttonOk;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // First section
            TableViewSection sectionDetail = new TableViewSection(Context);
            tableView.Sections.Add(sectionDetail);

            ListDatePicker datePickerLeft = new ListDatePicker(Context, AppStrings.PeriodFrom);
            // The path goes through the view model's DateRange property, and the bound value is
            // its DateFrom.
            datePickerLeft.LegacyBindings.Add("Value", ViewModel, "DateRange.DateFrom", LegacyBindingMode.TwoWay, null, null);
            sectionDetail.Add(datePickerLeft);

            ListDatePicker datePickerRight = new ListDatePicker(Context, AppStrings.PeriodTo);
            datePickerRight.LegacyBindings.Add("Value", ViewModel, "DateRange.DateTo", LegacyBindingMode.TwoWay, null, null);
            sectionDetail.Add(datePickerRight);
        }
    }
}
