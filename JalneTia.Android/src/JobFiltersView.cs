/*
 * Builds the job-list filter screen. The toolbar's Cancel and Done only forward to the view model,
 * and one table section holds pickers and a check box, each bound to a property under JobFilters
 * on the view model. Some rows depend on state read once while the table is built: the assigned-to
 * picker needs a role that can dispatch jobs, and the two job-type pickers need custom job values
 * to be available. InitializeTableView reads the service stored by InitializeServices, so it must
 * run after that override, or _featureAccessService is still null.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    public class JobFiltersView : ToolBarTableView<JobFiltersViewModel>
    {
        /// <summary>
        /// Set only in InitializeServices and read while building the table; it stays null until
        /// InitializeServices has run.
        /// </summary>
        IFeatureAccessService _featureAccessService;

        public JobFiltersView(MainActivity mainActivity, JobFiltersViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            // Runs the base class's service setup before this view adds its own lookup.
            base.InitializeServices();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.FilterJobs;
            // Neither button changes the filters itself; both hand the decision to the view model.
            var cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
            toolBar.LeftView = cancelButton;
            var doneButton   = new ToolBarButton(this.Context, SystemButtonType.Done,   () => this.ViewModel.Done());
            toolBar.RightView = doneButton;    
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(this.Context);
            tableView.Sections.Add(section);

            // Status Filter
            var jobStatusFilter = new ListPickList(this.Context, AppStrings.JobStatusFilter);
            // Each status item is shown by its Name property.
            jobStatusFilter.DisplayPath = "Name";
            // The user cannot clear this picker's selection.
            jobStatusFilter.AllowUnselect = false;

            jobStatusFilter.ItemsSource = this.ViewModel.JobStatusFilters;
            // The binding target is the nested path JobFilters.JobStatusFilter, so a choice is
            // written into the view model's filter object, not into a property of the view model
            // itself.
            jobStatusFilter.LegacyBindings.Add("SelectedItem",  this.ViewModel, "JobFilters.JobStatusFilter");
            section.Add(jobStatusFilter);

            // Date Filters
            var jobDateFilter = new JobDateFilterPickList(this.Context, this.ViewModel);
            // Uses its own pick list because its last entry opens a date-range chooser instead of
            // being selected.
            section.Add(jobDateFilter);

            // Assigned To Filter
            var loggedInStaffMember = AppContext.Current.StaffMember;
            // The role is checked once when the table is built, so a role change later neither
            // adds nor removes this row.
            if (loggedInStaffMember.Role.CanDispatchJobs)
            {
                // Only roles that can dispatch jobs can see/set the assigned to filter
                var jobAssignedToFilter = new ListPickList(this.Context, AppStrings.JobAssignedToFilter);
                jobAssignedToFilter.DisplayPath = "Name";
                jobAssignedToFilter.AllowUnselect = false;

                jobAssignedToFilter.ItemsSource = this.ViewModel.JobAssignedToFilters;
                jobAssignedToFilter.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobFilters.JobAssignedToFilter");
                section.Add(jobAssignedToFilter);
            }

            // Evaluated only at build time, like the role check above; both job-type pickers
            // appear together or not at all.
            if (_featureAccessService.IsCustomJobValuesAvailable())
            {
                //Job Type Filter
                var jobTypeFilter = new ListPickList(this.Context, AppContext.Current.SystemOptions.JobTypeDisplayName);
                jobTypeFilter.DisplayPath = "Name";
                jobTypeFilter.AllowUnselect = false;

                jobTypeFilter.ItemsSource = this.ViewModel.JobTypeFilters;
                jobTypeFilter.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobFilters.JobTypeFilter");
                section.Add(jobTypeFilter);

                //Job Type 2 Filter
                var jobType2Filter = new ListPickList(Context,AppContext.Current.SystemOptions.JobType2DisplayName);
                jobType2Filter.DisplayPath = "Name";
                jobType2Filter.AllowUnselect = false;

                jobType2Filter.ItemsSource = this.ViewModel.JobType2Filters;
                jobType2Filter.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobFilters.JobType2Filter");
                section.Add(jobType2Filter);
            }
            // New Job Filter
            var newJobFilter = new ListLabelledCheckBox(this.Context, AppStrings.NewJobsFilter);
            newJobFilter.LegacyBindings.Add("IsChecked", this.ViewModel, "JobFilters.NewJobsFilter");
            section.Add(newJobFilter);

            // Sort
            var sortPickList = new ListPickList(this.Context, AppStrings.JobListSort);
            // Sort entries show their Description, come from the static JobListSort.All list, and
            // AllowUnselect is left at the ListPickList default.
            sortPickList.DisplayPath = "Description";
            sortPickList.ItemsSource = JobListSort.All;
            sortPickList.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobFilters.JobListSort");
            section.Add(sortPickList);
        }

        /// <summary>
        /// Date filter picker that appends a JobDateFilter.SelectDateRange entry after the view
        /// model's filters and intercepts clicks on it.
        /// </summary>
        class JobDateFilterPickList : ListPickList
        {
            private JobFiltersViewModel _viewModel;

            public JobDateFilterPickList(Context context, JobFiltersViewModel viewModel)
                : base(context)
            {
                _viewModel = viewModel;

                // The filters are copied into a new list, so appending the range entry leaves the
                // view model's collection unchanged; three view model filters give four rows, with
                // the range entry last.
                var jobDateFilters = new List<JobDateFilter>();
                jobDateFilters.AddRange(_viewModel.JobDateFilters);
                jobDateFilters.Add(JobDateFilter.SelectDateRange);

                this.LabelText = AppStrings.JobDateFilter;
                this.DisplayPath = "Name";
                this.ItemsSource = jobDateFilters;
                this.LegacyBindings.Add("SelectedItem", viewModel, "JobFilters.JobDateFilter");
            }

            /// <summary>
            /// These other constructors only pass through to the base; they set no items and leave
            /// _viewModel unset.
            /// </summary>
            public JobDateFilterPickList(Context context, string labelText) : base(context, labelText)
            {
            }

            public JobDateFilterPickList(Context context) : base(context)
            {
            }

            public JobDateFilterPickList(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
            {
            }

            /// <summary>
            /// Constructor for wrapping an existing Java instance, passing the handle and its
            /// ownership straight to the base.
            /// </summary>
            protected JobDateFilterPickList(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public JobDateFilterPickList(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
            {
            }

            protected override void OnItemClick(ListItemClickEventArgs e)
            {
                var itemView = (ListTickView)e.View;
                // Uses a reference comparison, so only the shared SelectDateRange instance starts
                // the range flow. Returning before base.OnItemClick keeps the click from going
                // through normal item selection.
                if (ReferenceEquals(e.Item, JobDateFilter.SelectDateRange))
                {
                    _viewModel.SelectDateRange();
                    return;
                }

                base.OnItemClick(e);
            }
        }
    }
}
