/*
 * Holds the current and original versions of one timesheet entity; the explicit IEntityChangeSet
 * properties expose them as Entity and cast on assignment, so a non-null entity of another type
 * throws InvalidCastException.
 */
namespace JalneTia
{
    public class JobServiceReportTimesheetEntityChangeSet : IEntityChangeSet
    {
        #region Implementation of IEntityChangeSet

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (JobServiceReportTimesheetEntity)value; }
        }

        public JobServiceReportTimesheetEntity CurrentEntity { get; set; }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (JobServiceReportTimesheetEntity)value; }
        }

        public JobServiceReportTimesheetEntity OriginalEntity { get; set; }

        #endregion
    }
}
