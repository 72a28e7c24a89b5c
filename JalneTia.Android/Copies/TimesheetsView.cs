/*
 * Week view of timesheets: a total bar for the week sits above a list of day summaries, and the
 * title, total and list are all bound to the view model. The toolbar's back and forward buttons
 * step to the previous and next week, and tapping a day calls EditDay. InitializeListView and
 * InitializeTotalView are virtual, so subclasses such as the master-detail list can extend the
 * set-up after calling the base.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
  public class TimesheetsView : ToolBarContentView<TimesheetsViewModel>
  {
    public TimesheetsView(MainActivity mainActivity, TimesheetsViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Bindings.Add(nameof(ToolBar.Title), this.ViewModel, nameof(TimesheetsViewModel.Title));

      // The Back button type is reused for moving to the previous week; it calls
      // MoveToPreviousWeek rather than popping the screen.
      var previousWeekButton = new ToolBarButton(Context, SystemButtonType.Back, this.ViewModel.MoveToPreviousWeek);
      toolBar.LeftView = previousWeekButton;

      var nextWeekButton = new ToolBarButton(Context, SystemButtonType.Forward, this.ViewModel.MoveToNextWeek);
      toolBar.RightView = nextWeekButton;
    }

    protected override void InitializeContent(ContentHolder contentHolder)
    {
      var totalView = new ListLabelledTextView(this.Context, AppStrings.TimesheetsTimeWeekTotals);
      this.InitializeTotalView(totalView);

      var listView = new ListView(this.Context);
      this.InitializeListView(listView);

      var mainLayout = new LinearLayout(this.Context);
      mainLayout.Orientation = Android.Widget.Orientation.Vertical;
      mainLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
      mainLayout.AddView(totalView);
      mainLayout.AddView(listView);

      contentHolder.SetContentView(mainLayout);
    }

    protected virtual void InitializeListView(ListView listView)
    {
      // Click throttling is turned on for day taps.
      listView.EnableClickThrottling = true;
      listView.GetItemViewType += (s, e) => e.ViewType = typeof(TimesheetDaySummaryListItemView);
      listView.ItemClick += (s, e) =>
      {
        var dayItem = (TimesheetDaySummary)e.Item;
        this.ViewModel.EditDay(dayItem);
      };

      // The list is bound one way to the Days property, so assigning a new Days collection is
      // reflected in the list.
      listView.Bindings.Add(nameof(ListView.ItemsSource), this.ViewModel, nameof(TimesheetsViewModel.Days), BindingMode.OneWay);
    }

    protected virtual void InitializeTotalView(ListLabelledTextView totalView)
    {
      totalView.IsEnabled = false;
      totalView.LabelTextColor = ColorHelper.TextColorOnDark;
      totalView.TextColor = ColorHelper.TextColorOnDark;
      totalView.BackgroundColor = ColorHelper.Blueprint;
      // The week Total goes through DurationToStringTypeConverter, the same formatter the day rows
      // use for their totals.
      totalView.Bindings.Add(nameof(ListLabelledTextView.Text), this.ViewModel, nameof(TimesheetsViewModel.Total), BindingMode.OneWay, new DurationToStringTypeConverter());
    }

    protected override void OnShow()
    {
      ViewModel.SendScreenData();
      base.OnShow();
    }
  }
}
