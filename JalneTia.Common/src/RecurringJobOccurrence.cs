using System.Text;

namespace JalneTia
{
    /// <summary>
    /// A future visit of a recurring job for one of its staff members, shown in the scheduler
    /// until a job is created for it. It is worked out from the recurring job, not stored, so it
    /// cannot be edited; its times are the recurring job's times of day on the occurrence date.
    /// </summary>
    public class RecurringJobOccurrence : IAppointment
    {
        public RecurringJobOccurrence(RecurringJobEntity recurringJob, StaffMemberEntity staffMember, DateTime occurrenceOn)
        {
            RecurringJob = recurringJob;
            StaffMember = staffMember;
            StartTime = occurrenceOn.Date + (recurringJob.StartTime?.TimeOfDay ?? TimeSpan.Zero);
            // Without an end time the visit lasts an hour, as a new appointment does.
            EndTime = recurringJob.EndTime.HasValue ? occurrenceOn.Date + recurringJob.EndTime.Value.TimeOfDay : StartTime.AddHours(1);
        }

        public RecurringJobEntity RecurringJob { get; }

        public StaffMemberEntity StaffMember { get; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Job name, customer, site and staff member, each present part on its own line.
        /// </summary>
        public string Caption
        {
            get
            {
                var displayText = new StringBuilder();
                foreach (var part in new[] { RecurringJob.JobName, RecurringJob.CustomerAndCustomerLocationCaption, RecurringJob.SiteAddress, StaffMember?.FullName })
                {
                    if (!string.IsNullOrEmpty(part))
                        displayText.AppendLine(part);
                }
                return displayText.ToString();
            }
        }

        public int? BackgroundColor => StaffMember?.HighlightColourAsInt;

        public int? CategoryColor => RecurringJob.JobStatus?.HighlightColourAsInt;

        public string CategoryCaption => RecurringJob.JobStatus?.Description;

        public bool IsEditable => false;
    }
}
