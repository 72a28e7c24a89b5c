/*
 * Merges a job service report payload into a MellatraDomainContext. It attaches the reports first
 * and keeps the result in AttachedJobServiceReports, then the optional system options and each
 * cost, note, attachment, task and timesheet list. No pruning pass runs, so child entities already
 * in the context but absent from the payload stay attached.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class JobServiceReportData
    {
        public SystemOptionEntity SystemOptions { get; set; }
        public List<JobServiceReportEntity> JobServiceReports { get; set; }
        public List<JobServiceReportCostEntity> JobServiceReportCosts { get; set; }
        public List<JobServiceReportNoteEntity> JobServiceReportNotes { get; set; }
        public List<JobServiceReportNoteAttachmentEntity> JobServiceReportNoteAttachments { get; set; }
        public List<JobServiceReportTaskEntity> JobServiceReportTasks { get; set; }
        public List<JobServiceReportTimesheetEntity> JobServiceReportTimesheets { get; set; }

        public IEnumerable<JobServiceReportEntity> AttachedJobServiceReports { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedJobServiceReports = domainContext.JobServiceReports.AttachAll(JobServiceReports);

            // System options arrive as one optional object and are attached only when the payload
            // carries them.
            if (SystemOptions != null)
                domainContext.SystemOptions.Attach(SystemOptions);

            domainContext.JobServiceReportCosts.AttachAll(JobServiceReportCosts);
            domainContext.JobServiceReportNotes.AttachAll(JobServiceReportNotes);
            domainContext.JobServiceReportNoteAttachments.AttachAll(JobServiceReportNoteAttachments);
            domainContext.JobServiceReportTasks.AttachAll(JobServiceReportTasks);
            domainContext.JobServiceReportTimesheets.AttachAll(JobServiceReportTimesheets);
        }
    }
}
