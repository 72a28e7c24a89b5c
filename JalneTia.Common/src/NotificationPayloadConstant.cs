/*
 * Holds the string keys and type values used to read push-notification payloads, plus a helper
 * that looks keys up without regard to case. The first group names payload fields, and the later
 * groups are values that the notification type field can carry. Because the lookup ignores case, a
 * payload key such as "JobId" still matches the "jobid" constant.
 */
using System.Linq;

namespace JalneTia
{
    public class NotificationPayloadConstant
    {
        public const string Alert = "alert";
        public const string Badge = "badge";
        public const string Sound = "sound";
        public const string CustomData = "customdata";
        public const string NotificationType = "notificationType";
        public const string Subtype = "notificationSubtype";
        public const string Id = "id";
        public const string JobId = "jobid";
        public const string JobNoteId = "jobnoteid";
        public const string NumberOfNewJobs = "numberOfNewJobs";
        public const string NumberOfNewEnquiries = "numberOfToDoEnquiries";
        public const string ScheduleItemId = "scheduleitemid";
        public const string ScheduleItemStartTime = "starttime";
        public const string ScheduleItemEndTime = "endtime";

        public const string JobAssigned = "JobAssigned";
        public const string JobNoteAdded = "JobNoteAdded";
        public const string NewEnquiry = "NewEnquiry";
        public const string JobAssignedRecurring = "JobAssignedRecurring";
        public const string JobUnassigned = "JobUnassigned";

        public const string ScheduleItemUpdated = "ScheduleItemUpdated";
        public const string ScheduleItemAssigned = "ScheduleItemAssigned";
        public const string ScheduleItemChanged = "ScheduleItemChanged";
        public const string ScheduleItemCancelled = "ScheduleItemCancelled";

        /// <summary>
        /// These three values use Added, Updated and Removed wording rather than the words in their
        /// own names, so compare against the constants and not against the names.
        /// </summary>
        public const string ScheduleItemAssignedConnection = "ScheduleItemAddedConnection";
        public const string ScheduleItemChangedConnection = "ScheduleItemUpdatedConnection";
        public const string ScheduleItemCancelledConnection = "ScheduleItemRemovedConnection";

        public const string ScheduleItemStaffReminder = "ScheduleItemStaffReminder";

        public const string Activation = "Activation";

        public const string TaskItemAssigned = "TaskItemAssigned";

        /// <summary>
        /// Lower-cases both sides and takes the first entry that matches. With no match,
        /// FirstOrDefault yields a default pair, so the result is null. If two keys differ only by
        /// case, whichever the dictionary enumerates first wins.
        /// </summary>
        public static string GetValueFromDictionary(string key, System.Collections.Generic.Dictionary<string,string> dictionary) {
            return dictionary.FirstOrDefault(value => value.Key.ToLower() == key.ToLower()).Value;
        }
    }
}
