/*
 * Builds the job-list filter form: pick lists for status, due date, assigned staff, two job types
 * and sort order, plus a new-jobs check box. Each control is bound to a property of the view
 * model's JobFilters. The toolbar's Cancel and Done buttons call the view model's matching
 * methods. The due-date list is a nested subclass with an extra trailing entry that starts a
 * date-range selection in the view model instead of being picked. The assigned-to list appears
 * only for staff whose role can dispatch jobs.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class JobFiltersView : ToolBarTableView<JobFiltersViewModel>
    {
        #region Nested Types

        /// <summary>
        /// Pick list bound to JobFilters.JobDateFilter, whose items are the view model's date
        /// filters followed by the SelectDateRange entry, which opens a separate date-range
        /// selection rather than acting as a normal filter choice.
        /// </summary>
        private class JobDateFilterPickList : ListPickList
        {
            #region Member Variables

            /// <summary>
            /// Held so that OnItemClick can call SelectDateRange, and set only by the constructor
            /// that takes the view model.
            /// </summary>
            private readonly JobFiltersViewModel _viewModel;
            #endregion

            #region Constructors

            public JobDateFilterPickList(Context context, JobFiltersViewModel viewModel) : base(context)
            {
                _viewModel = viewModel;

                // A fresh list is built so the SelectDateRange entry can be appended without
                // adding to the view model's JobDateFilters collection, and that entry always
                // comes last.
                var itemsSource = new List<JobDateFilter>();
                itemsSource.AddRange(_viewModel.JobDateFilters);
                itemsSource.Add(JobDateFilter.SelectDateRange);

                LabelText = AppStrings.JobDateFilter;
                DisplayPath = "Name";
                ItemsSource = itemsSource;
                Bindings.Add("SelectedItem", viewModel, "JobFilters.JobDateFilter");
            }

            /// <summary>
            /// The remaining constructors mirror the base ListPickList ones and set up no items, no
            /// bindings and no view model.
            /// </summary>
            public JobDateFilterPickList(Context context, string labelText) : base(context, labelText)
            {
            }

            public JobDateFilterPickList(Context context) : base(context)
            {
            }

            public JobDateFilterPickList(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }

            /// <summary>
            /// Constructor taking a JNI handle, which the Xamarin.Android runtime uses when it
            /// wraps an existing Java object.
            /// </summary>
            protected JobDateFilterPickList(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public JobDateFilterPickList(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
            {
            }

            #endregion

            #region Overrides

            protected override void OnItemClick(ListItemClickEventArgs e)
            {
                var tickView = (ListTickView)e.View;

                // When the tapped item equals SelectDateRange, the view model takes over and the
                // base click handling is skipped, so this click does not make that entry the
                // selected item.
                if (e.Item == JobDateFilter.SelectDateRange)
                {
                    _viewModel.SelectDateRange();
                    return;
                }

                // Every other entry goes through the normal pick-list selection.
                base.OnItemClick(e);
            }

            #endregion
        }

        #endregion

        #region Constructors

        public JobFiltersView(MainActivity mainActivity, JobFiltersViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        #region Overrides

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.FilterJobs;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            var jobStatusFilterPickList = new ListPickList(Context, AppStrings.JobStatusFilter);
            jobStatusFilterPickList.DisplayPath = "Name";
            // AllowUnselect is set to false here and on the assigned-to and both job-type lists,
            // while the date and sort lists keep their default.
            jobStatusFilterPickList.AllowUnselect = false;
            jobStatusFilterPickList.ItemsSource = ViewModel.JobStatusFilters;
            jobStatusFilterPickList.Bindings.Add("SelectedItem", ViewModel, "JobFilters.JobStatusFilter");
            section1.Add(jobStatusFilterPickList);

            var jobDueDateFilterPickList = new JobDateFilterPickList(Context, ViewModel);
            section1.Add(jobDueDateFilterPickList);

            var appContext = AppContext.Current;
            // Only roles that can dispatch jobs get this row, so for other roles this form leaves
            // JobFilters.JobAssignedToFilter as it is.
            if (appContext.StaffMember.Role.CanDispatchJobs)
            {
                var jobAssignedToFilterPickList = new ListPickList(Context, AppStrings.JobAssignedToFilter);
                jobAssignedToFilterPickList.DisplayPath = "Name";
                jobAssignedToFilterPickList.AllowUnselect = false;
                jobAssignedToFilterPickList.ItemsSource = ViewModel.JobAssignedToFilters;
                jobAssignedToFilterPickList.Bindings.Add("SelectedItem", ViewModel, "JobFilters.JobAssignedToFilter");
                section1.Add(jobAssignedToFilterPickList);
            }

            // The two job-type rows take their labels from SystemOptions display names rather than
            // from AppStrings, so their captions follow the system's configured wording.
            var jobTypeFilterPickList = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName);
            jobTypeFilterPickList.DisplayPath = "Name";
            jobTypeFilterPickList.AllowUnselect = false;
            jobTypeFilterPickList.ItemsSource = ViewModel.JobTypeFilters;
            jobTypeFilterPickList.Bindings.Add("SelectedItem", ViewModel, "JobFilters.JobTypeFilter");
            section1.Add(jobTypeFilterPickList);

            var jobType2FilterPickList = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName);
            jobType2FilterPickList.DisplayPath = "Name";
            jobType2FilterPickList.AllowUnselect = false;
            jobType2FilterPickList.ItemsSource = ViewModel.JobType2Filters;
            jobType2FilterPickList.Bindings.Add("SelectedItem", ViewModel, "JobFilters.JobType2Filter");
            section1.Add(jobType2FilterPickList);

            var newJobsFilterPickList = new ListLabelledCheckBox(Context, AppStrings.NewJobsFilter);
            newJobsFilterPickList.Bindings.Add("IsChecked", ViewModel, "JobFilters.NewJobsFilter");
            section1.Add(newJobsFilterPickList);

            var jobListSortPickList = new ListPickList(Context, AppStrings.JobListSort);
            jobListSortPickList.DisplayPath = "Description";
            // Sort choices come from the static JobListSort.All and display their Description,
            // whereas the other lists display Name.
            jobListSortPickList.ItemsSource = JobListSort.All;
            jobListSortPickList.Bindings.Add("SelectedItem", ViewModel, "JobFilters.JobListSort");
            section1.Add(jobListSortPickList);
        }

        protected override void OnShow()
        {
            // The view model sends screen data before the base OnShow runs.
            ViewModel.SendScreenData();

            base.OnShow();
        }

        #endregion
    }
}
