/*
 * Processes push intents in the background. RunIntentInService stores the context and intent in
 * static fields and queues the work. OnHandleWork then sends registration intents to the device
 * token update and message intents to HandleReceive. HandleReceive parses the badge and the JSON
 * "customdata" extra, and CreateNotificationData turns them into one of three results: a full
 * NotificationData with channel, title, identifiers and counts, a plain alert-only notification,
 * or nothing. When the main activity is active, its badge counts are updated before the
 * notification is shown.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using AndroidX.Core.App;
using Java.Lang;
using Newtonsoft.Json;
using JalneTia.Common;

namespace JalneTia
{
    [Service(Permission = "android.permission.BIND_JOB_SERVICE", Exported = true)]
    public class NotificationsIntentService : JobIntentService
    {
        private static readonly string _logTag = "Mellatra Notification Service";
        /// <summary>
        /// JobIntentService work for one service must always be queued under the same job id.
        /// </summary>
        private const int NotificationProcessingJobId = 1002;

        private static Context _context;
        private static Intent _intent;

        public static void RunIntentInService(Context context, Intent intent)
        {
            // Retargets the broadcast intent at this service so it can be queued.
            intent.SetClass(context, typeof(NotificationsIntentService));

            // Kept in static fields. HandleReceive uses the stored context, so each call
            // overwrites the context used by work still waiting in the queue.
            _context = context;
            _intent = intent;

            Log.Debug(_logTag, "Notification queued");
            Class cls = Class.FromType(typeof(NotificationsIntentService));
            EnqueueWork(context, cls, NotificationProcessingJobId, _intent);
        }

        protected override void OnHandleWork(Intent intentReceived)
        {
            // Only registration and receive actions are handled. Retry and boot-completed intents
            // reach this point and do nothing.
            switch (intentReceived.Action)
            {
                case "com.google.android.c2dm.intent.REGISTRATION":
                    HandleRegistration(intentReceived);
                    break;
                case "com.google.android.c2dm.intent.RECEIVE":
                    HandleReceive(_context, intentReceived);
                    break;
            }
        }

        private void HandleRegistration(Intent intent)
        {
            string registrationId = intent.GetStringExtra("registration_id");
            AppContext.Current.MainViewModel.UpdateDeviceToken(registrationId, true);
        }

        private void HandleReceive(Context context, Intent intent)
        {
            string alert = intent.GetStringExtra("alert");
            
            string badgeString = intent.GetStringExtra("badge");
            // A missing or non-numeric badge leaves the value null: "4" gives 4 and "x" gives
            // null.
            int? badge = null;
            int badgeCount;
            if (badgeString != null && int.TryParse(badgeString, out badgeCount))
            {
                badge = badgeCount;
            }

            string customDataString = intent.GetStringExtra("customdata");
            
            // Messages without custom data show nothing and leave the badges untouched.
            if (customDataString == null)
            {
                return;
            }

            // customdata must be a flat JSON object with string values. The JSON text "null"
            // deserializes to null, and CreateNotificationData then returns null.
            var customData = JsonConvert.DeserializeObject<Dictionary<string, string>>(customDataString);

            var notificationData = CreateNotificationData(alert, badge, customData);
            
            if (notificationData == null)
            {
                return;
            }

            // Badge counts are pushed only while the activity exists and is active; the
            // notification is shown either way.
            if (MainActivity.Instance != null && MainActivity.IsActive)
            {
                MainActivity.Instance.UpdateBadgeCount(notificationData);
            }

            NotificationHelper notificationHelper = new NotificationHelper(context);

            notificationHelper.ShowNotification(notificationData);
        }

        private static int GetNumberOfNewJobs(Dictionary<string, string> customData, int? badgeCounter)
        {
            // The payload count wins over the badge. "7" gives 7; "abc" gives 0 because TryParse
            // fails; a missing value with badge 4 gives 4; neither gives -1.
            var newJobsPayloadString = NotificationPayloadConstant.GetValueFromDictionary("numberOfNewJobs", customData);
            if (newJobsPayloadString != null)
            {
                int.TryParse(newJobsPayloadString, out var numberOfJobs);
                return numberOfJobs;
            }

            if (badgeCounter.HasValue)
            {
                return badgeCounter.Value;
            }

            return -1;
        }

        private static int GetNumberOfNewEnquiries(Dictionary<string, string> customData)
        {
            // A missing value gives -1; a present but unparsable value gives 0.
            var newEnquiryCountPayloadString = NotificationPayloadConstant.GetValueFromDictionary("numberOfToDoEnquiries", customData);

            if (newEnquiryCountPayloadString == null)
            {
                return -1;
            }

            int.TryParse(newEnquiryCountPayloadString, out var numberOfEnquiries);
            
            return numberOfEnquiries;
        }

        private NotificationData GenerateBaseNotificationData(string alert)
        {
            // Alert-only data: no title, channel, identifier or counts.
            return new NotificationData
            {
                TickerText = alert,
                Text = alert
            };
        }

        private NotificationData CreateNotificationData(string alert, int? badgeNumber, Dictionary<string, string> customData)
        {
            string title = string.Empty;
            string channelId = null;

            if (customData == null)
            {
                return null;
            }

            // Stays empty unless a parse succeeds, and an empty GUID is rejected below.
            var identifierId = System.Guid.Empty;
            var type = NotificationPayloadConstant.GetValueFromDictionary("notificationType", customData);
            var id = NotificationPayloadConstant.GetValueFromDictionary("id", customData);
            var jobId = NotificationPayloadConstant.GetValueFromDictionary("jobid", customData);
            var scheduleItemId = NotificationPayloadConstant.GetValueFromDictionary("scheduleitemid", customData);
            var typeName = "default";

            // There are three entry paths. An id with a type parses the id. A job id alone is
            // treated as JobAssigned. Anything else becomes an alert-only notification.
            if (!string.IsNullOrEmpty(id) && type != null)
            {
                System.Guid.TryParse(id, out identifierId);
            }
            else if (!string.IsNullOrEmpty(jobId))
            {
                type = "JobAssigned";
                System.Guid.TryParse(jobId, out identifierId);
            }
            else
            {
                return GenerateBaseNotificationData(alert);
            }
            
            // An empty or unparsable GUID drops the notification entirely instead of falling back
            // to alert-only.
            if (identifierId == System.Guid.Empty)
            {
                return null;
            }
            // Guid.ToString gives the lowercase hyphenated form, which may differ from the text in
            // the payload.
            var identifierIdString = identifierId.ToString();
            string subIdentifierId = null;

            int numberOfNewJobs = GetNumberOfNewJobs(customData, badgeNumber);
            int numberOfNewEnquiries = GetNumberOfNewEnquiries(customData);

            string scheduleItemStartTime = string.Empty;
            string scheduleItemEndTime = string.Empty;
            // Every type match ignores case. An unknown type leaves the title empty and so ends in
            // the alert-only path below.
            if (type.Equals("NewEnquiry", System.StringComparison.OrdinalIgnoreCase))
            {
                title = Resources.GetString(Resource.String.enquiry_app_name);
                channelId = "enquiry_notification";
                typeName = "enquiry";
            }
            else if (type.Equals("JobNoteAdded", System.StringComparison.OrdinalIgnoreCase))
            {
                var jobNoteId =
                    NotificationPayloadConstant.GetValueFromDictionary("jobnoteid", customData);
                if (jobNoteId != null)
                {
                    // The note id becomes the sub-identifier when it is present.
                    subIdentifierId = jobNoteId;
                }

                title = Resources.GetString(Resource.String.android_app_name);
                channelId = "job_notification";
                typeName = "job";
            }
            else if (type.Equals("JobAssigned", System.StringComparison.OrdinalIgnoreCase)
                     || type.Equals("JobAssignedRecurring", System.StringComparison.OrdinalIgnoreCase)
                     || type.Equals("JobUnassigned", System.StringComparison.OrdinalIgnoreCase))
            {
                title = Resources.GetString(Resource.String.android_app_name);
                channelId = "job_notification";
                typeName = "job";
            }
            else if (type.Equals("ScheduleItemAssigned", System.StringComparison.OrdinalIgnoreCase)
                        || type.Equals("ScheduleItemChanged", System.StringComparison.OrdinalIgnoreCase)
                         || type.Equals("ScheduleItemUpdated", System.StringComparison.OrdinalIgnoreCase)
                        || type.Equals("ScheduleItemCancelled", System.StringComparison.OrdinalIgnoreCase))
            {
                scheduleItemStartTime = NotificationPayloadConstant.GetValueFromDictionary("starttime", customData);
                scheduleItemEndTime = NotificationPayloadConstant.GetValueFromDictionary("endtime", customData);
                // Schedule items are identified by scheduleitemid, with the job id as the
                // sub-identifier, and the raw type becomes the type name. A missing scheduleitemid
                // falls back to alert-only below.
                title = Resources.GetString(Resource.String.app_name);
                channelId = "job_notification";
                typeName = type;
                identifierIdString = scheduleItemId;
                subIdentifierId = jobId;
            }

            // Full data needs both a title and an identifier.
            if (string.IsNullOrEmpty(identifierIdString) || string.IsNullOrEmpty(title))
            {
                return GenerateBaseNotificationData(alert);
            }

            var notificationData = new NotificationData
            {
                ChannelId = channelId,
                TickerText = alert,
                Title = title,
                Text = alert,
                IdentifierId = identifierIdString,
                SubIdentifierId = subIdentifierId,
                BadgeNumber = badgeNumber,
                NumberOfNewJobs = numberOfNewJobs,
                NumberOfToDoEnquiries = numberOfNewEnquiries,
                Type = typeName,
                ScheduleItemStartTime = scheduleItemStartTime,
                ScheduleItemEndTime = scheduleItemEndTime
            };
            return notificationData;
        }
    }
}
