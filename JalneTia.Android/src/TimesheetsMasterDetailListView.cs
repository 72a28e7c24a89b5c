/*
 * Extends the timesheets list for master-detail use. The list highlights its current item, binds
 * it one way to the view model's SelectedDay and hides each row's right accessory. A selection
 * change is cancelled whenever the view model says the selected day cannot change.
 */
namespace JalneTia
{
    public class TimesheetsMasterDetailListView : TimesheetsView
    {
        public TimesheetsMasterDetailListView(MainActivity mainActivity,
            TimesheetsMasterDetailListViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
        
        protected override void InitializeListView(ListView listView)
        {
            base.InitializeListView(listView);
            listView.HighlightCurrentItem = true;
            listView.SelectedItemChanging += (s, e) =>
            {
                e.Cancel = !ViewModel.CanChangeSelectedDay();
            };
            listView.BindItemView += (s, e) =>
            {
                ((TimesheetDaySummaryListItemView) e.View).RightItemAccessoryType = ListItemAccessoryType.Gone;
            };
            listView.LegacyBindings.Add("CurrentItem", ViewModel, "SelectedDay", LegacyBindingMode.OneWay);
        }
    }
}
