/*
 * Lists the items of one section of a job service report and offers adding, editing and reordering
 * them. The constructor computes the labels once from the section type. PresentView stores the
 * report, fills Source from the report's collection for that section, and then pushes the view.
 * Adding or opening an item sends notes to JobServiceReportNoteDetailViewModel and every other
 * section to JobServiceReportItemDetailViewModel. Each item's SortOrder is rewritten from its list
 * position on Back and after navigating to a detail.
 */
using System.Linq;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class JobServiceReportItemsListViewModel : ViewModel
    {
        #region Private Fields

        /// <summary>
        /// While true, CanAdd is false. The setter raises the CanAdd change alongside its own.
        /// </summary>
        private bool _editMode = false;

        #endregion Private Fields

        #region Constructor

        public JobServiceReportItemsListViewModel(IWorkspace workspace, JobServiceReportSectionType sectionType) : base(workspace)
        {
            // Created before SectionType is set and never replaced, so Source is never null for
            // the members below.
            Source = new FastObservableCollection<Entity>();
            SectionType = sectionType;

            AddButtonLabel = GetAddButtonLabel();
            NoItemLabelText = GetNoItemLabelText();
            PageTitle = GetPageLabel();
        }

        #endregion Constructor

        #region Properties

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        public JobServiceReportSectionType SectionType { get; private set; }

        public string AddButtonLabel { get; private set; }

        public string PageTitle { get; private set; }

        public string NoItemLabelText { get; private set; }

        public JobServiceReportEntity JobServiceReport { get; private set; }

        public FastObservableCollection<Entity> Source { get; private set; }    // House the collection of all job service report items

        /// <summary>
        /// True only when a report is set, that report cannot be updated, and Source is empty. With
        /// no report, the null-conditional comparison with false yields false.
        /// </summary>
        public bool ShowNoItemSection => JobServiceReport?.CanUpdate == false && !Source?.ToList()?.Any() == true;

        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                // SetProperty returns false when the value is unchanged, and then no CanAdd
                // notification is raised.
                if (!SetProperty(ref _editMode, value))
                {
                    return;
                }
                RaisePropertyChanged(nameof(CanAdd));
            }
        }

        public bool CanAdd => !EditMode && JobServiceReport?.CanUpdate == true;

        public bool CanCustomiseList => Source.Any() && JobServiceReport?.CanUpdate == true;

        #endregion Properties

        #region PresentView

        public void PresentView(JobServiceReportEntity jobServiceReport)
        {
            JobServiceReport = jobServiceReport;
            // RefreshSource reads the report's collections, so it must run after JobServiceReport
            // is assigned.
            RefreshSource();
            base.PushViewOnToWorkspace();
        }

        #endregion PresentView

        #region Private Methods

        private string GetGAScreenName()
        {
            string pageLabel = GetPageLabel();
            string screenName = base.ScreenName;
            if (!string.IsNullOrEmpty(pageLabel))
            {
                return screenName + " (" + pageLabel + ")";
            }
            return screenName;
        }

        public void Back()
        {
            RefreshSortOrder();
            base.PopViewFromWorkspace();
        }

        /// <summary>
        /// Fill replaces the contents of Source with the section's collection; for an unlisted
        /// section type Source keeps its old items. The three raised flags all depend on Source or
        /// the report, so they are refreshed afterwards.
        /// </summary>
        public void RefreshSource()
        {
            switch (SectionType)
            {
                case JobServiceReportSectionType.Costs:
                    Source.Fill(JobServiceReport.JobServiceReportCosts);
                    break;
                case JobServiceReportSectionType.Notes:
                    Source.Fill(JobServiceReport.JobServiceReportNotes);
                    break;
                case JobServiceReportSectionType.Tasks:
                    Source.Fill(JobServiceReport.JobServiceReportTasks);
                    break;
                case JobServiceReportSectionType.Timesheets:
                    Source.Fill(JobServiceReport.JobServiceReportTimesheets);
                    break;
            }

            RaisePropertyChanged(nameof(CanAdd));
            RaisePropertyChanged(nameof(CanCustomiseList));
            RaisePropertyChanged(nameof(ShowNoItemSection));
        }

        /// <summary>
        /// Leaving edit mode first re-enables CanAdd. SortOrder is renumbered from the current
        /// order of Source once the detail view has been started.
        /// </summary>
        public void NavigateToDetail(IJobServiceReportItem reportItem, bool newReportItem = false)
        {
            EditMode = false;
            if (SectionType == JobServiceReportSectionType.Notes)
            {
                new JobServiceReportNoteDetailViewModel(Workspace).Edit((JobServiceReportNoteEntity)reportItem);
            }
            else
            {
                JobServiceReportItemDetailViewModel jobServiceReportDetailViewModel = new JobServiceReportItemDetailViewModel(Workspace, SectionType);
                jobServiceReportDetailViewModel.PresentView(JobServiceReport, reportItem, newReportItem);
            }
            RefreshSortOrder();
        }

        private string GetAddButtonLabel()
        {
            string pageLabel = GetPageLabel();

            if (!string.IsNullOrEmpty(pageLabel))
            {
                // AppStrings.AddNew is used as a format string, with the section label as its
                // argument.
                return string.Format(AppStrings.AddNew, pageLabel);
            }
            return null;
        }

        private string GetNoItemLabelText()
        {
            string pageLabel = GetPageLabel();
            if (!string.IsNullOrEmpty(pageLabel))
            {
                return string.Format(AppStrings.JobServiceReportNoItems, pageLabel);
            }
            return null;
        }

        private string GetPageLabel()
        {
            string label = null;

            switch (SectionType)
            {
                case JobServiceReportSectionType.Costs:
                    label = AppStrings.Materials;
                    break;
                case JobServiceReportSectionType.Notes:
                    label = AppStrings.Notes;
                    break;
                case JobServiceReportSectionType.Tasks:
                    label = AppStrings.JobTask;
                    break;
                case JobServiceReportSectionType.Timesheets:
                    label = AppStrings.Timesheets;
                    break;
            }

            return label;
        }

        /// <summary>
        /// Notes delegate creation to the note view model. For other sections, an entity gets a new
        /// Guid and the report's Id, is added to its domain set, and is opened as a new item, so
        /// Cancel on the detail page can revert it.
        /// </summary>
        public void AddNewItem()
        {
            if (SectionType == JobServiceReportSectionType.Notes)
            {
                new JobServiceReportNoteDetailViewModel(Workspace).AddNew(JobServiceReport);
            }
            else
            {
                IJobServiceReportItem newItem = null;
                switch (SectionType)
                {
                    case JobServiceReportSectionType.Costs:
                        var newCost = new JobServiceReportCostEntity { Id = System.Guid.NewGuid(), ReportId = JobServiceReport.Id };
                        MellatraDomainContext.Default.JobServiceReportCosts.Add(newCost);
                        newItem = newCost;
                        break;
                    case JobServiceReportSectionType.Tasks:
                        var newTask = new JobServiceReportTaskEntity { Id = System.Guid.NewGuid(), ReportId = JobServiceReport.Id };
                        MellatraDomainContext.Default.JobServiceReportTasks.Add(newTask);
                        newItem = newTask;
                        break;
                    case JobServiceReportSectionType.Timesheets:
                        var newTimesheet = new JobServiceReportTimesheetEntity { Id = System.Guid.NewGuid(), ReportId = JobServiceReport.Id };
                        MellatraDomainContext.Default.JobServiceReportTimesheets.Add(newTimesheet);
                        newItem = newTimesheet;
                        break;
                }
                // Reached for section types that have no case in this switch; nothing is created
                // and nothing is opened.
                if (newItem == null)
                {
                    return;
                }
                NavigateToDetail(newItem, true);
            }
        }

        /// <summary>
        /// SortOrder is the 1-based position of each item, so three items get 1, 2 and 3.
        /// ItemAtIndex casts each entry to IJobServiceReportItem.
        /// </summary>
        public void RefreshSortOrder()
        {
            for (int i = 0; i < Source.Count; i++)
            {
                Source.ItemAtIndex<IJobServiceReportItem>(i).SortOrder = (i + 1);
            }
        }

        #endregion Private Methods
    }
}
