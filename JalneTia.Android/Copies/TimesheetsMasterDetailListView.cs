/*
 * Master list of the timesheets master-detail layout: the TimesheetsView week list, with the
 * current day highlighted and kept in step with the view model's SelectedDay.
 */
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class TimesheetsMasterDetailListView : TimesheetsView
	{

    public TimesheetsMasterDetailListView(MainActivity mainActivity, TimesheetsMasterDetailListViewModel viewModel) : base(mainActivity, viewModel)
		{
		}


    protected override void InitializeListView(ListView listView)
    {
      base.InitializeListView(listView);

      listView.HighlightCurrentItem = true;
      // A selection change is cancelled whenever the view model says the day can't change, so the
      // list stays on the current day.
      listView.SelectedItemChanging += (s, e) => e.Cancel = !this.ViewModel.CanChangeSelectedDay();

      // The arrow that each row's constructor sets is hidden on every bind. The cast holds because
      // the base makes every row a TimesheetDaySummaryListItemView.
      listView.BindItemView += (s, e) =>
      {
        ((TimesheetDaySummaryListItemView)e.View).RightItemAccessoryType = ListItemAccessoryType.Gone;
      };

      // CurrentItem is bound to SelectedDay with the binding's default mode.
      listView.Bindings.Add(nameof(ListView.CurrentItem), this.ViewModel, nameof(TimesheetsMasterDetailListViewModel.SelectedDay));
    }

	}
}
