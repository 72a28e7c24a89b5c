/*
 * Carries a notification's alert text, type, subtype and optional counts of new jobs and to-do
 * enquiries; the alert can only be set through the constructor.
 */
namespace JalneTia
{
    public class MellatraNotification
    {
        public string Alert { get; private set; }

        public int NotificationSubtype { get; set; }

        public string NotificationType { get; set; }

        public bool ShouldUpdateBadge { get; set; }

        public int? NumberOfNewJobs { get; set; }

        public int? NumberOfToDoEnquiries { get; set; }

        public bool LogAnalyticsEvent { get; set; }

        public MellatraNotification(string alert)
        {
            Alert = alert;
            // Analytics logging is on by default, and callers switch it off for each notification
            // that should not be logged.
            LogAnalyticsEvent = true;
        }
    }
}
