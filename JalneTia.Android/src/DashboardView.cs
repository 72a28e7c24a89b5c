/*
 * Builds the dashboard: the toolbar is hidden, and up to three summary sections (jobs, invoices,
 * estimates) are created, each only when the current staff member's role grants access. Each
 * section starts with a white placeholder under a header that has an add button. When the view
 * model raises OnDefaultDataLoaded, the handler saves the login id and fills each section with
 * either a single create prompt or rows whose counts bind to view-model captions. Once filled, a
 * flag lets every later table layout change attach coach marks to the create prompts' buttons.
 * Archived staff members get no sections.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;


namespace JalneTia
{
    public class DashboardView : ToolBarTableView<DashboardViewModel>
    {
        /// <summary>
        /// Set only after PopulateSummarySections has run; until then, layout changes do not set up
        /// coach marks.
        /// </summary>
        private bool _summarySectionsInitialized = false;

        /// <summary>
        /// Each field stays null when the role denied that section or the staff member is archived,
        /// and the populate methods check for that.
        /// </summary>
        private DashboardSummarySection _jobsSummarySection;
        private DashboardSummarySection _invoicesSummarySection;
        private DashboardSummarySection _quotesSummarySection;
        /// <summary>
        /// Each field holds the action button of the last create prompt added to its section. A
        /// later populate that shows count rows instead does not reset it.
        /// </summary>
        private View _createJobLargeButton;
        private View _createQuoteLargeButton;
        private View _createInvoiceLargeButton;

        public DashboardView(MainActivity mainActivity, DashboardViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // Subscribed here and removed in Dispose, so the handler can run at any point after
            // construction while the view is alive.
            ViewModel.OnDefaultDataLoaded += OnDefaultDataLoaded;
        }
        /// <summary>
        /// A table section with a clickable header. Until it is populated, it holds one placeholder
        /// view, which Clear removes on the first populate.
        /// </summary>
        private class DashboardSummarySection : TableViewSection
        {
            public DashboardSummarySection(Context context, string labelText, System.Action click)
                : base(context)
            {
                HeaderView = new DashboardSummaryHeaderView(context, labelText, click);
                IsHeaderVisible = true;

                Add(CreatePlaceholderSectionView());
            }

            View CreatePlaceholderSectionView()
            {
                var view = new FrameLayout(Context);
                view.SetBackgroundColor(ColorHelper.White);
                view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                // SetMinimumHeight takes pixels, so the placeholder is at least 250 pixels tall
                // regardless of screen density.
                view.SetMinimumHeight(250);

                return view;
            }
        }

        /// <summary>
        /// The section header, inflated from a layout resource. It shows the label text and a blue
        /// add button that runs the supplied action.
        /// </summary>
        private class DashboardSummaryHeaderView : ListItemView
        {
            public ToolBarButton ActionButton
            {
                get;
                private set;
            }

            public DashboardSummaryHeaderView(Context context, string labelText, System.Action click)
                : base(context)
            {
                SetContentView(Resource.Layout.DashboardSummaryHeaderView);
                FindViewById<TextView>(Resource.Id.textView).Text = labelText;

                ActionButton = FindViewById<ToolBarButton>(Resource.Id.actionButton);
                ActionButton.SystemButtonType = SystemButtonType.AddCircleBlue;
                ActionButton.Click += (s, e) =>
                {
                    click();
                };
            }
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The dashboard hides the toolbar entirely, so no toolbar buttons are configured.
            toolBar.Visibility = ViewStates.Gone;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Returning here skips both creating the sections and hooking LayoutChange, so all
            // three section fields stay null.
            if (AppContext.Current.StaffMember.IsArchived)
            {
                return;
            }

            // Sections are added in the order jobs, invoices, estimates, each guarded by its own
            // role permission.
            if (AppContext.Current.StaffMember.Role.CanAccessJobs)
            {
                _jobsSummarySection = new DashboardSummarySection(Context, AppStrings.Jobs, () => ViewModel.AddNewJob());
                tableView.Sections.Add(_jobsSummarySection);
            }

            if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
            {
                _invoicesSummarySection = new DashboardSummarySection(Context, AppStrings.Invoices, () => ViewModel.AddNewInvoice());
                tableView.Sections.Add(_invoicesSummarySection);
            }

            if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
            {
                _quotesSummarySection = new DashboardSummarySection(Context, AppStrings.Estimates, () => ViewModel.AddNewEstimate());
                tableView.Sections.Add(_quotesSummarySection);
            }


            // Hooked once here and unhooked in Dispose. The handler only acts after the sections
            // have been populated.
            tableView.LayoutChange += TableViewLayoutChange;
            tableView.FillViewport = true;
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }

        /// <summary>
        /// Runs on every layout change of the table, so coach mark setup can run many times after
        /// the first populate.
        /// </summary>
        void TableViewLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            if (_summarySectionsInitialized)
            {
                SetupCoachMarks();
            }
        }

        /// <summary>
        /// Fills jobs, then invoices, then estimates, and only then sets the flag that enables
        /// coach marks. Archived staff members return early, so the flag is never set for them.
        /// </summary>
        private void PopulateSummarySections()
        {
            if (AppContext.Current.StaffMember.IsArchived)
            {
                return;
            }

            PopulateJobsSummarySection();
            PopulateInvoicesSummarySection();
            PopulateEstimatesSummarySection();

            _summarySectionsInitialized = true;
        }

        void PopulateEstimatesSummarySection()
        {
            // The section is null when the role lacked access at build time or the staff member
            // was archived.
            if (!AppContext.Current.StaffMember.Role.CanAccessEstimates || _quotesSummarySection == null)
            {
                return;
            }

            // Clearing first removes the placeholder or any rows left from a previous load, so
            // repeated data loads do not add duplicate rows.
            _quotesSummarySection.Clear();

            // With no quotes to show, the section holds only a create prompt, and its button is
            // kept for the coach mark.
            if (!ViewModel.HasQuotesToShow)
            {
                var createAQuote = new DashboardSectionElement(Context, AppStrings.CreateAQuote, AppStrings.NoActiveQuotes, ViewModel.AddNewEstimate);
                _createQuoteLargeButton = createAQuote.ActionButton;
                _quotesSummarySection.Add(createAQuote);
                return;
            }

            if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
            {
                var draftInvoices = new DashboardMessageView(Context);
                draftInvoices.TitleText = AppStrings.DraftEstimates;
                draftInvoices.DetailText = AppStrings.DraftEstimatesDescription;
                // Each row's count text follows the bound view-model caption property, and tapping
                // the row opens the matching list through the view model.
                draftInvoices.Bindings.Add("CountText", ViewModel, "DraftEstimatesTotalCaption");
                draftInvoices.ItemClick += (s, e) => { ViewModel.ShowDraftEstimates(); };
                draftInvoices.ContentDescription = "DraftInvoicesTotalCaption";
                _quotesSummarySection.Add(draftInvoices);

                var awaitingAcceptanceEstimates = new DashboardMessageView(Context);
                awaitingAcceptanceEstimates.TitleText = AppStrings.AwaitingAcceptanceEstimates;
                awaitingAcceptanceEstimates.DetailText = AppStrings.AwaitingAcceptanceEstimatesDescription;
                awaitingAcceptanceEstimates.Bindings.Add("CountText", ViewModel, "AwaitingAcceptanceTotalCaption");
                awaitingAcceptanceEstimates.ItemClick += (s, e) => { ViewModel.ShowAwaitingAcceptanceEstimates(); };
                _quotesSummarySection.Add(awaitingAcceptanceEstimates);
            }
        }

        /// <summary>
        /// Follows the same clear, then prompt-or-rows steps as the estimates section, with three
        /// rows: draft, unpaid and overdue.
        /// </summary>
        void PopulateInvoicesSummarySection()
        {
            if (!AppContext.Current.StaffMember.Role.CanAccessInvoices || _invoicesSummarySection == null)
            {
                return;
            }

            _invoicesSummarySection.Clear();

            if (!ViewModel.HasInvoicesToShow)
            {
                var createAnInvoice = new DashboardSectionElement(Context, AppStrings.CreateAnInvoice, AppStrings.NoActiveInvoices, ViewModel.AddNewInvoice);
                _createInvoiceLargeButton = createAnInvoice.ActionButton;
                _invoicesSummarySection.Add(createAnInvoice);
                return;
            }

            var draftInvoices = new DashboardMessageView(Context);
            draftInvoices.TitleText = AppStrings.DraftInvoices;
            draftInvoices.DetailText = AppStrings.DraftInvoicesDescription;
            draftInvoices.Bindings.Add("CountText", ViewModel, "DraftInvoicesTotalCaption");
            draftInvoices.ItemClick += (s, e) => { ViewModel.ShowDraftInvoices(); };
            _invoicesSummarySection.Add(draftInvoices);

            var unpaidInvoices = new DashboardMessageView(Context);
            unpaidInvoices.TitleText = AppStrings.UnpaidInvoices;
            unpaidInvoices.DetailText = AppStrings.UnpaidInvoicesDescription;
            unpaidInvoices.Bindings.Add("CountText", ViewModel, "UnpaidInvoicesTotalCaption");
            unpaidInvoices.ItemClick += (s, e) => { ViewModel.ShowUnpaidInvoices(); };
            _invoicesSummarySection.Add(unpaidInvoices);

            var overdueInvoices = new DashboardMessageView(Context);
            overdueInvoices.TitleText = AppStrings.OverdueInvoices;
            overdueInvoices.DetailText = AppStrings.OverdueInvoicesDescription;
            overdueInvoices.Bindings.Add("CountText", ViewModel, "OverdueInvoicesTotalCaption");
            overdueInvoices.ItemClick += (s, e) => { ViewModel.ShowOverdueInvoices(); };
            _invoicesSummarySection.Add(overdueInvoices);
        }

        /// <summary>
        /// Follows the same pattern for jobs, with rows for today's, new and active jobs.
        /// </summary>
        void PopulateJobsSummarySection()
        {
            if (!AppContext.Current.StaffMember.Role.CanAccessJobs || _jobsSummarySection == null)
            {
                return;
            }

            _jobsSummarySection.Clear();

            if (!ViewModel.HasJobsToShow)
            {
                var createAJob = new DashboardSectionElement(Context, AppStrings.CreateAJob, AppStrings.YouHaveNoAssignedJobs, ViewModel.AddNewJob);
                _createJobLargeButton = createAJob.ActionButton;
                _jobsSummarySection.Add(createAJob);
                return;
            }

            var todaysJobs = new DashboardMessageView(Context);
            todaysJobs.TitleText = AppStrings.TodaysJobs;
            todaysJobs.DetailText = AppStrings.TodayJobsDescription;
            todaysJobs.Bindings.Add("CountText", ViewModel, "TodaysJobsTotalCaption");
            todaysJobs.ItemClick += (s, e) => { ViewModel.ShowTodaysJobs(); };
            _jobsSummarySection.Add(todaysJobs);

            var newJobs = new DashboardMessageView(Context);
            newJobs.TitleText = AppStrings.NewJobs;
            newJobs.DetailText = AppStrings.NewJobsDescription;
            newJobs.Bindings.Add("CountText", ViewModel, "NewJobsTotalCaption");
            newJobs.ItemClick += (s, e) => { ViewModel.ShowNewJobs(); };
            _jobsSummarySection.Add(newJobs);

            var activeJobs = new DashboardMessageView(Context);
            activeJobs.TitleText = AppStrings.ActiveJobs;
            activeJobs.DetailText = AppStrings.ActiveJobsDescription;
            activeJobs.Bindings.Add("CountText", ViewModel, "ActiveJobsTotalCaption");
            activeJobs.ItemClick += (s, e) => { ViewModel.ShowActiveJobs(); };
            _jobsSummarySection.Add(activeJobs);
        }

        /// <summary>
        /// One coach mark is set up for each section the role can access, in the order quotes,
        /// invoices, jobs.
        /// </summary>
        private void SetupCoachMarks()
        {
            if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
            {
                SetupCreateQuoteLargeButtonCoachMark();
            }

            if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
            {
                SetupCreateInvoiceLargeButtonCoachMark();
            }

            if (AppContext.Current.StaffMember.Role.CanAccessJobs)
            {
                SetupCreateJobLargeButtonCoachMark();
            }
        }

        private void SetupCreateJobLargeButtonCoachMark()
        {
            // Returns early when no create-job prompt has been shown yet.
            if (_createJobLargeButton == null)
            {
                return;
            }
            // The coach mark is placed inside the table's frame layout and points at the stored
            // button view.
            CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateJobLargeButtonCoachMark(), TableView.FrameLayoutView, _createJobLargeButton);
        }

        private void SetupCreateQuoteLargeButtonCoachMark()
        {
            CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateQuoteLargeButtonCoachMark(), TableView.FrameLayoutView, _createQuoteLargeButton);
        }

        private void SetupCreateInvoiceLargeButtonCoachMark()
        {
            CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateInvoiceLargeButtonCoachMark(), TableView.FrameLayoutView, _createInvoiceLargeButton);
        }

        /// <summary>
        /// Both handlers are removed only on an explicit dispose, before the base class releases
        /// the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel.OnDefaultDataLoaded -= OnDefaultDataLoaded;
                TableView.LayoutChange -= TableViewLayoutChange;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs each time the view model reports that its default data has loaded, so the sections
        /// are rebuilt on every load.
        /// </summary>
        void OnDefaultDataLoaded(object sender, EventArgs e)
        {
            // LoginId is nullable, so reading Value throws InvalidOperationException when it has
            // no value. The summary sections are not populated in that case.
            App.Current.SaveStaffMemberLoginIdToConf(AppContext.Current.StaffMember.LoginId.Value);
            PopulateSummarySections();
        }
    }
}
