/*
 * Shows the timesheet entries of a single day below a day-total bar, with a back button and a
 * floating add button. The toolbar title, the list and the total are all bound to the
 * ViewModel.DaySummary object held at build time. Tapping an entry or the add button hands the
 * work to the view model. The floating button's click handler is attached in InitializeFab and
 * removed again in OnUnbind.
 */
namespace JalneTia
{

    public class TimesheetsDaySummaryView : ToolBarContentView<TimesheetsDaySummaryViewModel>
    {
        /// <summary>
        /// The floating add button is always shown on this screen.
        /// </summary>
        protected override bool UseFloatingActionButton
        {
            get { return true; }
        }

        public TimesheetsDaySummaryView(MainActivity mainActivity, TimesheetsDaySummaryViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.LegacyBindings.Add("Title", ViewModel.DaySummary, "Title");
            // Leaving pops this view from the workspace directly, without going through the view
            // model.
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => { this.PopFromWorkspace(true); });
            toolBar.LeftView = backButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var totalView = new ListLabelledTextView(Context, AppStrings.TimesheetsTimeDayTotals);
            this.InitializeTotalView(totalView);

            var listView = new ListView(Context);
            this.InitializeListView(listView);

            // The total bar sits above the list, stacked vertically and filling the content area.
            LinearLayout panel = new LinearLayout(this.Context);
            panel.SetBackgroundColor(ColorHelper.Aluminium);
            panel.Orientation = Orientation.Vertical;

            panel.LayoutParameters = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            panel.AddView(totalView);
            panel.AddView(listView);
            contentHolder.SetContentView(panel);
        }

        private void InitializeListView(ListView listView)
        {
            listView.NoItemsHint = AppStrings.NoTimesheetEntries;
            listView.IsNoItemsHintVisible = true;

            // Every row uses TimesheetListItemView, which binds itself to the entry it is given.
            listView.GetItemViewType += (s, e) => e.ViewType = typeof(TimesheetListItemView);

            listView.ItemClick += (s, e) =>
            {
                // Items come from DaySummary.TimesheetEntries, so each clicked item is a
                // TimesheetEntryEntity.
                var timesheetEntry = (TimesheetEntryEntity)e.Item;
                ViewModel.EditTimesheetEntry(timesheetEntry);
            };

            listView.LegacyBindings.Add("ItemsSource", ViewModel.DaySummary, "TimesheetEntries", LegacyBindingMode.OneWay);
        }

        private void InitializeTotalView(ListLabelledTextView totalView)
        {
            totalView.IsEnabled = false;
            totalView.LabelTextColor = ColorHelper.TextColorOnDark;
            totalView.TextColor = ColorHelper.TextColorOnDark;
            totalView.BackgroundColor = ColorHelper.Blueprint;
            // DurationToStringTypeConverter formats the day's Total, and the disabled row acts as
            // a read-only header.
            totalView.LegacyBindings.Add("Text", ViewModel.DaySummary, "Total", LegacyBindingMode.OneWay, new DurationToStringTypeConverter());
        }

        protected override void InitializeFab()
        {
            base.InitializeFab();
            this.FloatingActionButton.Click += OnFloatingActionClicked;
        }

        private void OnFloatingActionClicked(object sender, EventArgs e)
        {
            ViewModel.AddNewTimesheetEntry();
        }

        protected override void OnUnbind()
        {
            // Detaching here pairs with the attach in InitializeFab, so binding the view again
            // does not add a second handler.
            this.FloatingActionButton.Click -= OnFloatingActionClicked;
            base.OnUnbind();
        }
    }
}
