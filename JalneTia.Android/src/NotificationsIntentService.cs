/*
 * Turns push-notification intents into registration updates or shown notifications on a
 * JobIntentService worker. RunIntentInService retargets the incoming intent at this service, keeps
 * the context and intent in static fields, and enqueues it. OnHandleWork sends registration
 * actions to the main view model's device-token update and receive actions to HandleReceive.
 * HandleReceive parses the alert, badge and JSON customdata extras and builds NotificationData
 * through CreateNotificationData. It then updates the badge while MainActivity is active and shows
 * the notification. Any other action, including retry and boot completion, is dropped.
 */
using Android.App;
using Android.Content;
using Android.Net;
using AndroidX.Core.App;
using Android.Webkit;
using Java.IO;
using Java.Lang;
using Android.Util;
using Firebase.Iid;
using Uri = Android.Net.Uri;
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalneTia
{
    [Service(Permission = "android.permission.BIND_JOB_SERVICE", Exported = true)]
    public class NotificationsIntentService : JobIntentService
    {
        static readonly string _logTag = "Mellatra Notification Service";
        private const int NotificationProcessingJobId = 1002;

        /// <summary>
        /// Overwritten by every RunIntentInService call; HandleReceive uses the stored context, so
        /// work runs with the context of the most recent enqueue.
        /// </summary>
        static Context _context;
        static Intent _intent;

        public static void RunIntentInService(Context context, Intent intent)
        {
            // SetClass makes the broadcast intent explicit for this service while keeping its
            // action and extras, which OnHandleWork switches on.
            intent.SetClass(context, typeof(NotificationsIntentService));
            _context = context;
            _intent = intent;
            Log.Debug(_logTag, "Notification queued");
            Class serviceClass = Class.FromType(typeof(NotificationsIntentService));
            JobIntentService.EnqueueWork(context, serviceClass, NotificationProcessingJobId, _intent);
        }

        protected override void OnHandleWork(Intent intentReceived)
        {
            // Pick up the notification
            switch (intentReceived.Action)
            {
                case Constants.REGISTRATION_ACTION:
                    HandleRegistration(intentReceived);
                    break;
                case Constants.RECEIVE_ACTION:
                    HandleReceive(_context, intentReceived);
                    break;
                default:
                    break;
            }
        }

        private void HandleRegistration(Intent intent)
        {
            // The registration_id extra may be null and is passed on as it is.
            string registrationId = intent.GetStringExtra("registration_id");
            AppContext.Current.MainViewModel.UpdateDeviceToken(registrationId, true);
        }

        private void HandleReceive(Context context, Intent intent)
        {
            var notificationAlert = intent.GetStringExtra("alert");
            var badgeNumberString = intent.GetStringExtra("badge");
            // The badge stays null when the extra is missing or not an integer: "4" gives 4,
            // "four" gives null.
            int? badgeNumber = default;
            if (badgeNumberString != null && int.TryParse(badgeNumberString, out var number))
            {
                badgeNumber = number;
            }
            
            var customData = intent.GetStringExtra("customdata");
            // Without customdata nothing is shown, even if an alert was sent.
            if (customData == null)
            {
                return;
            }

            // customdata must be a JSON object whose values deserialize to strings, such as
            // {"notificationType":"NewEnquiry","id":"<guid>"}; malformed JSON throws out of
            // OnHandleWork.
            var customDataDictionary = 
                JsonConvert.DeserializeObject<Dictionary<string, string>>(customData);
            var currentNotification =
                CreateNotificationData(notificationAlert, badgeNumber,customDataDictionary);
            if(currentNotification == null)
            {
                return;
            }
            
            // The in-app badge is updated only while the activity exists and is active; the system
            // notification is shown either way.
            if (MainActivity.Instance != null && MainActivity.IsActive)
            {
                MainActivity.Instance.UpdateBadgeCount(currentNotification);
            }

            var notificationHelper = new NotificationHelper(context);
            notificationHelper.ShowNotification(currentNotification);
        }

        /// <summary>
        /// The payload count comes first, then the badge, then -1: {"numberOfNewJobs":"3"} gives 3,
        /// and a missing key with badge 5 gives 5. An unparseable value such as "x" gives 0,
        /// because TryParse leaves 0.
        /// </summary>
        private static int GetNumberOfNewJobs(Dictionary<string, string> customData, int? badgeCounter)
        {
            var numberOfNewJobsString = NotificationPayloadConstant.GetValueFromDictionary("numberOfNewJobs", customData);
            if (numberOfNewJobsString != null)
            {
                int.TryParse(numberOfNewJobsString, out var number);
                return number;
            }

            if (badgeCounter.HasValue)
            {
                return badgeCounter.Value;
            }

            return -1;
        }

        /// <summary>
        /// Same rule without a badge fallback: a missing key gives -1 and an unparseable value
        /// gives 0.
        /// </summary>
        private static int GetNumberOfNewEnquiries(Dictionary<string, string> customData)
        {
            var numberOfNewEnquiriesString = NotificationPayloadConstant.GetValueFromDictionary("numberOfToDoEnquiries", customData);
            if(numberOfNewEnquiriesString == null)
            {
                return -1;
            }

            int.TryParse(numberOfNewEnquiriesString, out var number);
            return number;
        }

        /// <summary>
        /// Minimal data with only the alert text; ChannelId keeps NotificationData's default, and
        /// the caller sets Type.
        /// </summary>
        private NotificationData GenerateBaseNotificationData(string alert)
        {
            return new NotificationData
            {
                TickerText = alert,
                Text = alert
            };
        }

        /// <summary>
        /// Resolves an id, then picks title, channel and category by notificationType; returns null
        /// when no id is found and the type is not an activation notification.
        /// </summary>
        private NotificationData CreateNotificationData(string alert, 
                        int? badgeNumber, Dictionary<string, string> customData)
        {
            var title = string.Empty;
            string channelId = null;
                                    
            if (customData == null)
            {
                return null;
            }

            var identifierId = Guid.Empty; 
            // Enquiries, schedule items and jobs would have id for reference, 
            // other type of notification would still be going through NotificationProcessor
            var type = NotificationPayloadConstant.GetValueFromDictionary("notificationType", customData);
            var subtype = NotificationPayloadConstant.GetValueFromDictionary("notificationSubtype", customData);
            var parentId = NotificationPayloadConstant.GetValueFromDictionary("id", customData);
            var jobId = NotificationPayloadConstant.GetValueFromDictionary("jobid", customData);
            var scheduleItemId = NotificationPayloadConstant.GetValueFromDictionary("scheduleitemid", customData);
            
            var category = "default";

            // id is used only together with notificationType; otherwise jobid is used and forces
            // the type to JobAssigned. An id that fails to parse leaves Guid.Empty, whose string
            // form is still non-empty.
            if (!string.IsNullOrEmpty(parentId) && type != null)
            {
                Guid.TryParse(parentId, out identifierId);
            }
            else if (!string.IsNullOrEmpty(jobId))
            {
                type = "JobAssigned";
                Guid.TryParse(jobId, out identifierId);
            }
            else if(identifierId == Guid.Empty && !NotificationProcessor.IsActivationNotification(type))
            {
                return null;
            }
            // This string becomes NotificationData.IdentifierId; schedule-item types replace it
            // with scheduleitemid.
            string subIdentifierId = identifierId.ToString();
            string idToOpenListView = null;

            // Get number of new jobs for badge updating
            var numberOfNewJobs = GetNumberOfNewJobs(customData, badgeNumber);

            var numberOfNewEnquiries = GetNumberOfNewEnquiries(customData);

            var newScheduleItemStartTime = string.Empty;
            var newScheduleItemEndTime = string.Empty;

            // Comparisons ignore case, so "newenquiry" matches too.
            if (type.Equals("NewEnquiry", System.StringComparison.OrdinalIgnoreCase))
            {
                title = Resources.GetString(Resource.String.notification_title_new_enquiry);
                channelId = NotificationHelper.EnquiryChannelId;
                category = "enquiry";
            }
            else if (type.Equals("JobNoteAdded", System.StringComparison.OrdinalIgnoreCase))
            {
                var jobNoteId = NotificationPayloadConstant.GetValueFromDictionary("jobnoteid", customData);
                if (jobNoteId != null)
                {
                    idToOpenListView = jobNoteId;
                }

                title = Resources.GetString(Resource.String.notification_title_new_note);
                channelId = NotificationHelper.JobChannelId;
                category = "job";
            }
            else if (type.Equals("JobAssigned", System.StringComparison.OrdinalIgnoreCase) ||
                     type.Equals("JobAssignedRecurring", System.StringComparison.OrdinalIgnoreCase) ||
                     type.Equals("JobUnassigned", System.StringComparison.OrdinalIgnoreCase))
            {
                title = Resources.GetString(Resource.String.notification_title_new_note);
                channelId = NotificationHelper.JobChannelId;
                category = "job";
            }
            else if (ScheduleItemNotification.NotificationTypes.Any(t =>
                         t.Equals(type, System.StringComparison.OrdinalIgnoreCase)))
            {
                // Start and end times are kept as the raw payload strings; IdentifierId becomes
                // the schedule item id and SubIdentifierId the job id.
                newScheduleItemStartTime = NotificationPayloadConstant.GetValueFromDictionary("starttime", customData);
                newScheduleItemEndTime = NotificationPayloadConstant.GetValueFromDictionary("endtime", customData);
                title = Resources.GetString(Resource.String.notification_title_new_schedule);
                channelId = NotificationHelper.JobChannelId;
                category = type;
                subIdentifierId = scheduleItemId;
                idToOpenListView = jobId;
            }
            else if (type.Equals("TaskItemAssigned", System.StringComparison.OrdinalIgnoreCase))
            {
                title = Resources.GetString(Resource.String.notification_title_new_task);
                channelId = NotificationHelper.JobChannelId;
                category = type;
            }
            else if(NotificationProcessor.IsActivationNotification(type))
            {
                // Activation notifications get no title, so they fall through to the base data
                // below with only their type.
                category = type;
            }

            NotificationData notificationData;
            // A missing id or title, as for activation or unrecognised types, gives base data
            // without badge, counts, ids or the chosen channel.
            if (string.IsNullOrEmpty(subIdentifierId) || string.IsNullOrEmpty(title))
            {
                notificationData = GenerateBaseNotificationData(alert);
            }
            else
            {
                notificationData = new NotificationData
                {
                    ChannelId = channelId,
                    TickerText = alert,
                    Title = title,
                    Text = alert,
                    IdentifierId = subIdentifierId,
                    SubIdentifierId = idToOpenListView,
                    BadgeNumber = badgeNumber,
                    NumberOfNewJobs = numberOfNewJobs,
                    NumberOfToDoEnquiries = numberOfNewEnquiries,
                    ScheduleItemStartTime = newScheduleItemStartTime,
                    ScheduleItemEndTime = newScheduleItemEndTime
                };
            }
            
            // Type holds the category: "enquiry", "job", "default", or the raw type string for
            // schedule, task and activation notifications.
            notificationData.Type = category;
            // A missing or non-numeric subtype leaves Subtype at 0.
            if (int.TryParse(subtype, out var resultSubtype))
            {
                notificationData.Subtype = resultSubtype;
            }
            
            return notificationData;
        }
    }
}
