/*
 * Drives the page for editing a single cost, note, task or timesheet item of a job service report.
 * PresentView records the report, the item and whether the item was just created, sets the screen
 * name from the section label, and then pushes the view onto the workspace. Cancel, Delete and
 * Done each end by popping the view. Delete and Done first raise a change on the report's
 * collection for the section, so views bound to it rebind. Cancel instead reverts an item that was
 * added just for this page. SectionType is fixed at construction and picks the label, the
 * collection to delete from and the property name to raise.
 */
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    public class JobServiceReportItemDetailViewModel : ViewModel
    {
        #region Private Fields

        /// <summary>
        /// Set by PresentView. While true, the back button is hidden and Cancel may revert the
        /// entity that was created for this page.
        /// </summary>
        private bool _newReportItem = false;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// The section type cannot change after construction, so every switch in this class always
        /// takes the same branch for the life of the view model.
        /// </summary>
        public JobServiceReportItemDetailViewModel(IWorkspace workspace, JobServiceReportSectionType sectionType) : base(workspace)
        {
            SectionType = sectionType;
        }

        #endregion Constructor

        #region Properties

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        public JobServiceReportSectionType SectionType { get; private set; }

        public JobServiceReportEntity JobServiceReport { get; private set; }

        public IJobServiceReportItem Source { get; set; }

        /// <summary>
        /// False while a newly added item is being edited, so the page then shows no back button.
        /// </summary>
        public bool ShowBackButton => !_newReportItem;

        public string PageTitle => GetPageLabel();

        #endregion Properties

        #region PresentView

        public void PresentView(JobServiceReportEntity jobServiceReport, IJobServiceReportItem source, bool newReportItem = false)
        {
            _newReportItem = newReportItem;
            JobServiceReport = jobServiceReport;
            Source = source;
            // ScreenName must be assigned before the push. GetGAScreenName reads the inherited
            // base value; for example, a base name A and a label B give "A (B)".
            ScreenName = GetGAScreenName();
            base.PushViewOnToWorkspace();
        }

        #endregion PresentView

        #region Private Methods

        private string GetGAScreenName()
        {
            string pageLabel = GetPageLabel();
            if (!string.IsNullOrEmpty(pageLabel))
            {
                return base.ScreenName + " (" + pageLabel + ")";
            }
            return base.ScreenName;
        }

        /// <summary>
        /// Returns null for any section type outside the four cases. Callers treat a null or empty
        /// label as having no label.
        /// </summary>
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

        public void Cancel()
        {
            // A revert happens only for an item created for this page that is still in the Added
            // state. An existing item that was edited and then cancelled is not rolled back here.
            if (Source is Entity entity && _newReportItem && entity.EntityState == EntityState.Added)
            {
                MellatraDomainContext.Default.RevertEntity(entity);
            }

            base.PopViewFromWorkspace();
        }

        /// <summary>
        /// Source is cast to the concrete entity type that matches SectionType, so an item of
        /// another type throws InvalidCastException. For an unlisted section type nothing is
        /// removed, but the report is still notified and the view is still popped.
        /// </summary>
        public void Delete()
        {
            switch (SectionType)
            {
                case JobServiceReportSectionType.Costs:
                    MellatraDomainContext.Default.JobServiceReportCosts.Remove((JobServiceReportCostEntity)Source);
                    break;
                case JobServiceReportSectionType.Notes:
                    MellatraDomainContext.Default.JobServiceReportNotes.Remove((JobServiceReportNoteEntity)Source);
                    break;
                case JobServiceReportSectionType.Tasks:
                    MellatraDomainContext.Default.JobServiceReportTasks.Remove((JobServiceReportTaskEntity)Source);
                    break;
                case JobServiceReportSectionType.Timesheets:
                    MellatraDomainContext.Default.JobServiceReportTimesheets.Remove((JobServiceReportTimesheetEntity)Source);
                    break;
            }

            OnSourceChanged();
            base.PopViewFromWorkspace();
        }

        public void Done()
        {
            // Validation is skipped for deleted entities and for sources that are not entities. If
            // validation fails, the method returns early and the page stays open.
            if (Source is Entity entity && entity.EntityState != EntityState.Deleted && !Validator.Validate(entity))
            {
                return;
            }

            OnSourceChanged();
            base.PopViewFromWorkspace();
        }

        #endregion Private Methods

        /// <summary>
        /// Raises the change by property name, so the strings here must match the collection
        /// property names on JobServiceReportEntity for bound lists to refresh.
        /// </summary>
        private void OnSourceChanged()
        {
            switch (SectionType)
            {
                case JobServiceReportSectionType.Costs:
                    JobServiceReport.RaisePropertyChanged("JobServiceReportCosts");
                    break;
                case JobServiceReportSectionType.Notes:
                    JobServiceReport.RaisePropertyChanged("JobServiceReportNotes");
                    break;
                case JobServiceReportSectionType.Tasks:
                    JobServiceReport.RaisePropertyChanged("JobServiceReportTasks");
                    break;
                case JobServiceReportSectionType.Timesheets:
                    JobServiceReport.RaisePropertyChanged("JobServiceReportTimesheets");
                    break;
            }
        }
    }
}
