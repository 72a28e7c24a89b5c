/*
 * Shows a week of timesheets, one row per day, below a week-total bar, with pull-to-refresh and an
 * optional floating add button. When the view model can go back, the main toolbar holds a back
 * button and a fixed title, and the week navigation moves into a second toolbar at the top of the
 * content. Otherwise the main toolbar holds the bound week title and the previous and next arrows.
 * Pulling down calls RefreshTimesheets, and the view model's IsLoading drives the refresh spinner.
 * Tapping a day calls EditDay, and the floating button calls AddNew.
 */
namespace JalneTia
{

    public class TimesheetsView : ToolBarContentView<TimesheetsViewModel>
    {
        protected override bool UseFloatingActionButton
        {
            // Whether the floating button exists is read from the view model's ShowFab rather than
            // being fixed.
            get { return this.ViewModel.ShowFab; }
        }

        public TimesheetsView(MainActivity mainActivity, TimesheetsViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            if (ViewModel.CanGoBack)
            {
                toolBar.Title = AppStrings.TimesheetsTitle;
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () =>
                {
                    ViewModel.CloseView(TransitionAnimation.Slide);
                }).SetAutomationIdForView("Back");
            }
            else
            {
                toolBar.LegacyBindings.Add("Title", ViewModel, "Title");
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.CircleArrowLeft, ViewModel.MoveToPreviousWeek).SetAutomationIdForView("PreviousWeek");
                toolBar.RightView = new ToolBarButton(Context, SystemButtonType.CircleArrowRight, ViewModel.MoveToNextWeek).SetAutomationIdForView("NextWeek");
            }
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var totalView = new ListLabelledTextView(Context, AppStrings.TimesheetsTimeWeekTotals);
            totalView.TextViewText.SetAutomationIdForView("WeekTotal");
            this.InitializeTotalView(totalView);

            var refreshLayout = new AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout(Context);

            var listView = new ListView(Context);
            this.InitializeListView(listView);

            LinearLayout panel = new LinearLayout(this.Context);
            panel.Orientation = Orientation.Vertical;

            panel.LayoutParameters = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            // This inner toolbar repeats the week title and arrows that the main toolbar carries
            // when CanGoBack is false, so week navigation is available in both modes.
            if (ViewModel.CanGoBack)
            {
                var toolBar = new ToolBar(Context);
                toolBar.LegacyBindings.Add("Title", ViewModel, "Title");
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.CircleArrowLeft, ViewModel.MoveToPreviousWeek).SetAutomationIdForView("PreviousWeek");
                toolBar.RightView = new ToolBarButton(Context, SystemButtonType.CircleArrowRight, ViewModel.MoveToNextWeek).SetAutomationIdForView("NextWeek");
                panel.AddView(toolBar);
            }

            panel.AddView(totalView);
            panel.AddView(listView);
            // The refresh layout wraps the whole panel, including the week toolbar and the totals
            // bar.
            refreshLayout.AddView(panel);
            contentHolder.SetBackgroundColor(ColorHelper.Paper);
            contentHolder.SetContentView(refreshLayout);

            refreshLayout.Refresh += async (s, e) =>
            {
                await ViewModel.RefreshTimesheets();
            };
            // IsLoading flows one way into Refreshing, so the spinner stops when the view model
            // finishes loading. This binding sits on the view's own LegacyBindings, not on the
            // layout's.
            LegacyBindings.Add(new LegacyBinding(ViewModel, "IsLoading", refreshLayout, "Refreshing", LegacyBindingMode.OneWay));
        }

        /// <summary>
        /// Virtual, so a subclass can change how the days are listed and what a click does.
        /// </summary>
        protected virtual void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            // Each row is a TimesheetDaySummaryListItemView, and each item is a
            // TimesheetDaySummary from the view model's Days.
            listView.GetItemViewType += (s, e) => e.ViewType = typeof(TimesheetDaySummaryListItemView);

            listView.ItemClick += (s, e) =>
            {
                var daySummary = (TimesheetDaySummary)e.Item;
                ViewModel.EditDay(daySummary);
            };

            listView.LegacyBindings.Add("ItemsSource", ViewModel, "Days", LegacyBindingMode.OneWay);
        }

        /// <summary>
        /// Styled like the day screen's total bar, but bound to the week Total on the view model
        /// itself.
        /// </summary>
        protected virtual void InitializeTotalView(ListLabelledTextView totalView)
        {
            totalView.IsEnabled = false;
            totalView.LabelTextColor = ColorHelper.TextColorOnDark;
            totalView.TextColor = ColorHelper.TextColorOnDark;
            totalView.BackgroundColor = ColorHelper.Blueprint;
            totalView.LegacyBindings.Add("Text", ViewModel, "Total", LegacyBindingMode.OneWay, new DurationToStringTypeConverter());
        }

        protected override void InitializeFab()
        {
            base.InitializeFab();
            this.FloatingActionButton.Click += FloatingActionButtonClicked;
        }

        protected override void OnUnbind()
        {
            this.FloatingActionButton.Click -= FloatingActionButtonClicked;
            base.OnUnbind();
        }

        private void FloatingActionButtonClicked(object sender, EventArgs e)
        {
            // The button is disabled while AddNew runs and is enabled again once that call
            // returns.
            FloatingActionButton.Enabled = false;
            ViewModel.AddNew();
            FloatingActionButton.Enabled = true;
        }

        void CloseViewCommand()
        {
            ViewModel.CloseView(TransitionAnimation.Slide);
        }

        private async void OnRefresh(object s, System.EventArgs e)
        {
            await ViewModel.RefreshTimesheets();
        }

    }
}
