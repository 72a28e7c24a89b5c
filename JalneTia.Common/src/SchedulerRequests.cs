/*
 * Wraps the server's Schedule, Job and Calendar controller operations used by the scheduler as
 * static async calls. Each method builds a NetworkRequest with an operation name from the nested
 * OperationNames struct, awaits JalneTiaServiceClient and returns its result.
 * SendCustomerNotification is the only method that changes its argument: it clears the schedule
 * item's optional message. Accept, decline and get-by-id return a tuple whose second element
 * carries failure detail.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class SchedulerRequests
    {
        #region Requests

        /// <summary>
        /// Both bounds are nullable and sent as given, so a null bound reaches the server as null.
        /// </summary>
        public static async Task<ScheduleItemData> GetScheduleItems(DateTime? dateTimeFrom, DateTime? dateTimeTo)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.GetScheduleItems,
                Parameters = new
                {
                    DateTimeFrom   = dateTimeFrom,
                    DateTimeTo     = dateTimeTo
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<ScheduleItemData>(networkRequest);
        }

        /// <summary>
        /// Goes to the Job controller, not Schedule, and sends only an upper date bound.
        /// </summary>
        public static async Task<RecurringJobListData> GetRecurringJobs(DateTime? dateTimeTo)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Job",
                OperationName = OperationNames.GetRecurringJobsForScheduler,
                Parameters = new
                {
                    DateTimeTo     = dateTimeTo
                }
            };
            return await JalneTiaServiceClient.InvokeRequest<RecurringJobListData>(networkRequest);
        }

        /// <summary>
        /// Each email flag is true only when the matching notify flag is set and the address is
        /// non-empty. For example, CustomerEmailNotified true with an empty JobCustomerEmail gives
        /// SendCustomerEmail false. Both change flags default to false.
        /// </summary>
        public static async Task<bool> SendCustomerNotification(ScheduleItemEntity scheduleItem, CustomerReminderEmailType type, bool timeChanged = false, bool staffMemberChanged = false)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.CustomerAppointmentNotification,
                Parameters = new
                {
                    scheduleItem.Id,
                    SendCustomerEmail = scheduleItem.CustomerEmailNotified && !string.IsNullOrEmpty(scheduleItem.JobCustomerEmail),
                    SendSiteEmail = scheduleItem.SiteEmailNotified && !string.IsNullOrEmpty(scheduleItem.JobSiteEmail),
                    OptionalMessage = scheduleItem.OptionalMessage,
                    Type = type,
                    TimeChanged = timeChanged,
                    StaffMemberChanged = staffMemberChanged
                }
            };

            // Clear the message
            scheduleItem.OptionalMessage = string.Empty;

            // The message was copied into the parameter object before being cleared on the entity,
            // so the request still carries it. The entity's message is already empty by this
            // point, whatever this call returns.
            return await JalneTiaServiceClient.InvokeRequest(networkRequest);
        }

        /// <summary>
        /// Sends the bare Guid with the GetScheduleItem operation, unlike GetScheduleItemById,
        /// which wraps it in an object, uses GET and returns a tuple.
        /// </summary>
        public static async Task<ScheduleItemEntity> GetScheduleItemByEntityMappingId(Guid scheduleItemId)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.GetScheduleItem,
                Parameters = scheduleItemId
            };
            return await JalneTiaServiceClient.InvokeRequest<ScheduleItemEntity>(networkRequest);
        }

        /// <summary>
        /// Sets GET explicitly and sends no parameters, so the server decides which unconfirmed
        /// items are returned.
        /// </summary>
        public static async Task<ScheduleItemData> GetAllUnconfirmedScheduleItems()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.GetUnconfirmedScheduleItems,
                RequestMethod = HttpMethod.Get
            };
            return await JalneTiaServiceClient.InvokeRequest<ScheduleItemData>(networkRequest);
        }

        /// <summary>
        /// Goes to the Calendar controller with the same date-range shape as GetScheduleItems.
        /// </summary>
        public static async Task<ExternalEventData> GetEventsForStaffMembers(DateTime? dateTimeFrom, DateTime? dateTimeTo)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Calendar",
                OperationName = OperationNames.GetEventsForStaffMembers,
                Parameters = new
                {
                    DateTimeFrom   = dateTimeFrom,
                    DateTimeTo     = dateTimeTo
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<ExternalEventData>(networkRequest);
        }

        /// <summary>
        /// Same shape as DeclineScheduleItem and differs only in the operation name. A failure
        /// reason comes back in the tuple's nullable second element.
        /// </summary>
        public static async Task<(ScheduleItemEntity, WebExceptionWithReasonText?)> AcceptScheduleItem(Guid scheduleItemId)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.AcceptScheduleItem,
                Parameters = new { ScheduleItemId = scheduleItemId },
            };  

            return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ScheduleItemEntity>(networkRequest);
        }

        public static async Task<(ScheduleItemEntity, WebExceptionWithReasonText?)> DeclineScheduleItem(Guid scheduleItemId)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.DeclineScheduleItem,
                Parameters = new { ScheduleItemId = scheduleItemId },
            };

            return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ScheduleItemEntity>(networkRequest);
        }
        
        /// <summary>
        /// Sends the id as a named ScheduleItemId over GET and returns failure detail in the tuple,
        /// rather than the bare Guid sent by GetScheduleItemByEntityMappingId.
        /// </summary>
        public static async Task<(ScheduleItemEntity, WebExceptionWithReasonText?)> GetScheduleItemById(Guid scheduleItemId)
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Schedule",
                OperationName = OperationNames.GetScheduleItemById,
                RequestMethod = HttpMethod.Get,
                Parameters = new {ScheduleItemId = scheduleItemId},
            };

            return await JalneTiaServiceClient.InvokeRequestExpectReasonOnFailure<ScheduleItemEntity>(networkRequest);
        }

        #endregion

        #region Constants

        /// <summary>
        /// Each value equals its constant's name and is sent as OperationName, so renaming a value
        /// changes which server operation is called.
        /// </summary>
        public struct OperationNames
        {
            public const string GetScheduleItems                = "GetScheduleItems";
            public const string GetRecurringJobsForScheduler    = "GetRecurringJobsForScheduler";
            public const string CustomerAppointmentNotification = "CustomerAppointmentNotification";
            public const string GetScheduleItem                 = "GetScheduleItem";
            public const string GetUnconfirmedScheduleItems     = "GetUnconfirmedScheduleItems";
            public const string GetEventsForStaffMembers        = "GetEventsForStaffMembers";
            public const string AcceptScheduleItem              = "AcceptScheduleItem";
            public const string DeclineScheduleItem             = "DeclineScheduleItem";
            public const string GetScheduleItemById             = "GetScheduleItemById";
        }

        #endregion
    }
}
