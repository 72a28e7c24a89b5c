using System;

namespace JalneTia
{
    public class NotificationData
    {
        public string Title { get; set; }

        public string TickerText { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Either enquiry or job id
        /// </summary>
        public string IdentifierId { get; set; }
        
        /// <summary>
        /// Job note id for when there's a JobNote added, parent is Job Id
        /// Schedule item id for RecurringScheduleItemAssigned, parent is Job Id
        /// </summary>
        public string SubIdentifierId { get; set; }

        public int? BadgeNumber { get; set; }

        public int NumberOfNewJobs { get; set; }

        public int NumberOfToDoEnquiries { get; set; }

        public string Type { get; set; }
        
        public int Subtype { get; set; }

        public string ScheduleItemStartTime { get; set; }

        public string ScheduleItemEndTime { get; set; }
        /// <summary>
        /// Defaults to the general channel unless the type sets its own.
        /// </summary>
        public string ChannelId { get; set; } = NotificationHelper.DefaultChannelId;
    }
}
