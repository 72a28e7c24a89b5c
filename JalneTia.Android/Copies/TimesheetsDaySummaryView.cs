/*
 * Screen for one day's timesheet entries: a coloured total bar above a list, both bound to
 * ViewModel.DaySummary, with the toolbar title following the day's Title. Tapping an entry passes
 * it to EditTimesheetEntry, and the floating action button adds a new entry. The button's click
 * handler is attached in InitializeFab and detached in OnUnbind, so these two must stay paired.
 * The master-detail detail view subclasses this screen and reuses all of it except the back
 * button.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
  public class TimesheetsDaySummaryView : ToolBarContentView<TimesheetsDaySummaryViewModel>
  {
    /// <summary>
    /// Asks the base view for a floating action button; InitializeFab below relies on it.
    /// </summary>
    protected override bool UseFloatingActionButton => true;

    public TimesheetsDaySummaryView(MainActivity mainActivity, TimesheetsDaySummaryViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      // The binding source is the DaySummary object read at this moment, so the title keeps
      // following that object even if the view model later assigns a different DaySummary.
      toolBar.Bindings.Add(nameof(ToolBar.Title), this.ViewModel.DaySummary, nameof(TimesheetDaySummary.Title));

      ToolBarButton backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
      toolBar.LeftView = backButton;
    }

    protected override void InitializeContent(ContentHolder contentHolder)
    {
      var totalView = new ListLabelledTextView(this.Context, AppStrings.TimesheetsTimeDayTotals);
      this.InitializeTotalView(totalView);

      var listView = new ListView(this.Context);
      this.InitializeListView(listView);

      var mainLayout = new LinearLayout(this.Context);
      mainLayout.Orientation = Orientation.Vertical;
      // The layout fills its parent, and the total view is added first so it sits above the list.
      mainLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
      mainLayout.AddView(totalView);
      mainLayout.AddView(listView);

      contentHolder.SetContentView(mainLayout);


    }

    private void InitializeListView(ListView listView)
    {
      listView.NoItemsHint = AppStrings.NoTimesheetEntries;
      // The no-entries hint is on from the start, so an empty day shows it at once.
      listView.IsNoItemsHintVisible = true;

      listView.GetItemViewType += (s, e) => e.ViewType = typeof(TimesheetListItemView);
      listView.ItemClick += (s, e) =>
      {
        var timesheet = (TimesheetEntryEntity)e.Item;
        this.ViewModel.EditTimesheetEntry(timesheet);
      };

      // ItemsSource follows DaySummary.TimesheetEntries one way, so a replaced entries collection
      // reaches the list.
      listView.Bindings.Add(nameof(ListView.ItemsSource), this.ViewModel.DaySummary, nameof(TimesheetDaySummary.TimesheetEntries), BindingMode.OneWay);
    }

    private void InitializeTotalView(ListLabelledTextView totalView)
    {
      // The total bar is disabled and drawn with light text on a blueprint background.
      totalView.IsEnabled = false;
      totalView.LabelTextColor = ColorHelper.TextColorOnDark;
      totalView.TextColor = ColorHelper.TextColorOnDark;
      totalView.BackgroundColor = ColorHelper.Blueprint;
      totalView.Bindings.Add(nameof(ListLabelledTextView.Text), this.ViewModel.DaySummary, nameof(TimesheetDaySummary.Total), BindingMode.OneWay, new DurationToStringTypeConverter());
    }

    protected override void InitializeFab()
    {
      base.InitializeFab();

      // The handler is added after the base set-up that provides FloatingActionButton.
      this.FloatingActionButton.Click += this.OnFloatingActionClicked;
    }

    private void OnFloatingActionClicked(object sender, System.EventArgs e)
    {
      this.ViewModel.AddNewTimesheetEntry();
    }

    protected override void OnUnbind()
    {
      // This detaches the handler attached in InitializeFab, before the base unbinding runs.
      this.FloatingActionButton.Click -= this.OnFloatingActionClicked;
      base.OnUnbind();
    }

    protected override void OnShow()
    {
      // Screen data is sent before the base show logic runs.
      ViewModel.SendScreenData();
      base.OnShow();
    }
  }
}
