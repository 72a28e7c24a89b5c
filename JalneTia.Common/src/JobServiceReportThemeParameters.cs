/*
 * Holds the options for laying out a job service report: logo flags and position, description,
 * contact details, paper size, title, footer, template type, accent colour, and on/off switches
 * for individual report fields and sections. It derives from ValidationObject and names a nested
 * metadata class through the Metadata attribute, which is where the attributes for the title are
 * declared. Only the four section switches for tasks, timesheets, costs and job notes pass their
 * changes through SetProperty; every other property is a plain auto-property.
 */
namespace JalneTia
{
    [Metadata(typeof(JobServiceReportThemeParameters.ThemeJobServiceReportSettingsMetadata))]
    public class JobServiceReportThemeParameters : ValidationObject
    {

        /// <summary>
        /// Declares ValueRequired, a Length of 30 and a localized description for
        /// JobServiceReportTitle; it holds no data of its own, and its property only carries these
        /// attributes.
        /// </summary>
        public class ThemeJobServiceReportSettingsMetadata
        {
            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), nameof(AppStrings.JobServiceReportTitle))]
            public string JobServiceReportTitle { get; set; }
        }

        #region Properties
        public bool HasLogo { get; set; }

        public bool HasTemporaryLogo { get; set; }

        public string Description { get; set; }

        public int LogoPosition { get; set; }

        public string ContactDetails { get; set; }

        public bool UseLetterPaperSize { get; set; }
        
        public bool JobServiceReportJobNumber { get; set; }
        
        public bool JobServiceReportCustomerLocation { get; set; }
        
        public bool JobServiceReportJobAddress { get; set; }
        
        public bool JobServiceReportReference { get; set; }
        
        public bool JobServiceReportJobDescription { get; set; }
        
        public bool JobServiceReportTaskName { get; set; }
        
        public bool JobServiceReportTaskDescription { get; set; }

        public bool JobServiceReportTaskStaffMember { get; set; }

        public bool JobServiceReportTimesheetStaffMember { get; set; }

        public bool JobServiceReportTimesheetNote { get; set; }

        public bool JobServiceReportCostDescription { get; set; }

        public bool JobServiceReportCostQuantity { get; set; }

        public bool JobServiceReportJobNoteDescription { get; set; }

        public bool JobServiceReportJobNoteThumbnail { get; set; }
        
        /// <summary>
        /// Backing field for the task section switch; the setter hands it to SetProperty by
        /// reference along with the property name.
        /// </summary>
        private bool _jobServiceReportTask;
        
        public bool JobServiceReportTask
        {
            get { return _jobServiceReportTask; }
            set { SetProperty(ref _jobServiceReportTask, value, nameof(JobServiceReportTask)); }
        }
        
        private bool _jobServiceReportTimesheet;
        
        public bool JobServiceReportTimesheet
        {
            get { return _jobServiceReportTimesheet; }
            set { SetProperty(ref _jobServiceReportTimesheet, value, nameof(JobServiceReportTimesheet)); }
        }
        
        private bool _jobServiceReportCost;
        
        public bool JobServiceReportCost
        {
            get { return _jobServiceReportCost; }
            set { SetProperty(ref _jobServiceReportCost, value, nameof(JobServiceReportCost)); }
        }
        
        private bool _jobServiceReportJobNote;
        
        public bool JobServiceReportJobNote
        {
            get { return _jobServiceReportJobNote; }
            set { SetProperty(ref _jobServiceReportJobNote, value, nameof(JobServiceReportJobNote)); }
        }
        
        public string JobServiceReportTitle { get; set; }

        public string JobServiceReportFooter { get; set; }

        public int TemplateType { get; set; }

        public int AccentColour { get; set; }
        #endregion
    }
}
